/*
 * Animates a brain-shaped UI clicker. Hover, press and leave each replay a scale animation from
 * their own curve. A press also adds click currency through the player data manager and triggers
 * the money and click feedback. The remaining interface members are empty or return 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trolleyopoly_BrainButton : MonoBehaviour, I_MouseInteractuable
{
    [SerializeField] RectTransform brain;
    [Space(10)]
    [Header("Feedback Curves")]
    [SerializeField] AnimationCurve onEnterCurve;
    [SerializeField] AnimationCurve onExitCurve;
    [SerializeField] AnimationCurve onPressCurve;

    float duration = 0.25f;
    float counter;

    void I_MouseInteractuable.OnEnter()
    {
        StopAllCoroutines();
        StartCoroutine(ButtonFeedback(onEnterCurve,1));
        Sound_SoundPlayer.instance.Play("I_Hover");
    }

    void I_MouseInteractuable.OnPress()
    {
        StopAllCoroutines();
        // The 0.5 multiplier halves the animation to 0.125 seconds, against 0.25 seconds for enter
        // and exit.
        StartCoroutine(ButtonFeedback(onPressCurve, 0.5f));
        Trolleypoly_PlayerData_Manager.instance.Add_Currency_FromClicking();
        Trolleypoly_Feedback.instance.Feedback_MoneyUpdate();
        Trolleypoly_Feedback.instance.Feedback_SpawnClicky();
    }

    void I_MouseInteractuable.OnExit()
    {
        StopAllCoroutines();
        StartCoroutine(ButtonFeedback(onExitCurve, 1));
    }

    /// <summary>
    /// Each enter, press or exit stops the running animation before it starts its own, so they
    /// cut each other short instead of stacking.
    /// </summary>
    IEnumerator ButtonFeedback(AnimationCurve curve, float multiplier)
    {
        counter = 0;
        while (counter < duration * multiplier)
        {
            counter += Time.deltaTime;
            // The ratio runs from near 0 up to 1, and can pass 1 on the last frame because counter
            // overshoots by up to one frame's deltaTime.
            brain.localScale = Vector3.one * curve.Evaluate(counter / (duration * multiplier));
            yield return null;
        }
        // Snaps the scale to the curve's end value, since the last loop frame may have evaluated a
        // little before or past 1.
        brain.localScale = Vector3.one * curve.Evaluate(1);
    }

    void I_MouseInteractuable.ActivateDeactivateButton(bool activateDeActivate)
    {
        
    }

    void I_MouseInteractuable.ForceAlphaColor(float alpha)
    {
        
    }

    float I_MouseInteractuable.GetAlphaColor()
    {
        return 0f;
    }

    void I_MouseInteractuable.SetAlphaColor(float alpha)
    {
        
    }

    void I_MouseInteractuable.StartButton()
    {
        
    }
}
