/*
 * Rocks the trolley around z with a sine wave whose amplitude follows the multiplier, and ties
 * audio volume and pitch to it; e.g. a multiplier of 0.5 gives a sway of ±0.5 degrees, volume 0.5
 * and pitch 0.75. Win and lose enable the animator, and lose also plays "Fail".
 */
using UnityEngine;

public class HG_Feedback_Trolley : MonoBehaviour
{
    #region VARIABLES

    private float rotationFactor = 1;
    private float rotationSpeed = 6;

    float timeCounter;

    [SerializeField] private Transform trolley;
    [SerializeField] private Animator anim;
    [SerializeField] private AudioSource source;

    #endregion

    #region METHODS
    public void Feedback(float multiplier)
    {
        timeCounter += Time.deltaTime * rotationSpeed;

        trolley.localEulerAngles = new Vector3(0, 0, Mathf.Sin(timeCounter) * rotationFactor * multiplier);
        source.volume = multiplier;
        source.pitch = Mathf.Lerp(.5f, 1, multiplier);
    }

    public void SetLoseAnim()
    {
        anim.enabled = true;
        anim.Play("Fail");
    }

    public void SetWinAnim()
    {
        anim.enabled = true;
    }

    public void WinAnimation(float nT)
    {
        anim.Play("Win", 0, nT);
    }

    #endregion

}
