/*
 * Lets a scripted character pull the lever if the trolley reaches this trigger before the player
 * has used Diferent_Pov_Lever. On entry it marks that lever as too late, then after a random roll
 * either does nothing or plays the lever sound, switches the rail and scrubs the "Lever" animation
 * forward over two seconds.
 */
using UnityEngine;

public class Diferent_Pov_HumanInLever : MonoBehaviour
{
    #region VARIABLES

    [HideInInspector] public bool desitionWasMade;

    [SerializeField] private Diferent_Pov_Lever leverOnTrolley;
    [SerializeField] private TrainControl_RailSwitcher railSwitcher;

    [Space(10)]
    [SerializeField] private Animator humanAnim;
    [SerializeField] private AudioSource leverSound;

    private string animName = "Lever";
    private float speed = .5f;

    private bool thingDone;

    private bool doAnim;
    private float timeCounter;

    #endregion

    #region METHODS

    private void Update()
    {
        if (doAnim)
        {
            timeCounter += Time.deltaTime * speed;
            timeCounter = Mathf.Clamp01(timeCounter);

            humanAnim.Play(animName, 0, timeCounter);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (desitionWasMade) return;
        if (thingDone) return;

        if (other.transform.tag != "Trolley") return;

        thingDone = true;
        leverOnTrolley.isTooLate = true;

        // Integer Random.Range excludes its upper bound, so the roll is 1 to 10 and only 6 to 10
        // pass, a five-in-ten chance.
        doAnim = UnityEngine.Random.Range(1, 11) >= 6;

        if (!doAnim) return;

        leverSound.Play();
        railSwitcher.ChangeRail();
    }

    #endregion

}
