/*
 * Each time the object is enabled, scales it up from zero along popUpCurve over popUpDuration
 * seconds, then stops.
 */
using UnityEngine;

public class UI_PopUpOnStart : MonoBehaviour
{
    [SerializeField] private AnimationCurve popUpCurve;
    [SerializeField] private float popUpDuration = .5f;
    private float elapsedTime;
    private float multiplier;
    private bool doPopUp;

    private void OnEnable()
    {
        // With the default 0.5 s, the multiplier is 2, so elapsedTime goes from 0 to 1 in half a
        // second.
        multiplier = 1f / popUpDuration;
        elapsedTime = 0;
        transform.localScale = Vector3.one * 0;
        doPopUp = true;
    }

    private void Update()
    {
        if (!doPopUp) return;

        // Uses scaled Time.deltaTime, so the pop-up holds still while Time.timeScale is zero.
        elapsedTime += Time.deltaTime * multiplier;
        // Clamping makes the last frame sample the curve at exactly 1, which ends the pop-up
        // below.
        elapsedTime = Mathf.Clamp01(elapsedTime);

        float _currentScale = popUpCurve.Evaluate(elapsedTime);
        transform.localScale = Vector3.one * _currentScale;

        doPopUp = elapsedTime == 1 ? false : true;
    }
}
