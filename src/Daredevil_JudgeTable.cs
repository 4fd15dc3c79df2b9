/*
 * Plays a "Judge" cross-fade on each animator once a "Trolley"-tagged collider enters the trigger,
 * staggering the animators by their own countdown timers.
 */
using UnityEngine;

public class Daredevil_JudgeTable : MonoBehaviour
{
    #region VARIABLES

    [SerializeField] private Animator[] anims;
    /// <summary>
    /// Per-animator delays in seconds, matched to anims by index; with the defaults the four
    /// animators start 0.1, 0.5, 1 and 1.8 seconds after the trigger.
    /// </summary>
    [SerializeField] private float[] timers = new float[] { 0.1f, 0.5f, 1f, 1.8f };
    [SerializeField] private bool[] locks = new bool[4];

    string animName = "Judge";

    bool done;
    bool doAnimate;

    #endregion

    #region METHODS

    private void Update()
    {
        if(doAnimate)
        {
            for (int a = 0; a < anims.Length; a++)
            {
                timers[a] -= Time.deltaTime;

                // The lock makes each cross-fade fire once, even though its timer stays below zero
                // on every later frame.
                if (timers[a] < 0 && !locks[a])
                {
                    anims[a].CrossFade(animName, 0.2f);
                    locks[a] = true;
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (done) return;
        if (other.transform.tag != "Trolley") return;

        done = true;
        doAnimate = true;
    }

    #endregion

}
