/*
 * A UI button driven through I_MouseInteractuable: hovering shrinks its image to 95% of the
 * starting scale, and pressing shrinks it to 90%, invokes the configured event, plays a beep and
 * restores the scale 0.1 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HG_Button : MonoBehaviour, I_MouseInteractuable
{
    #region VARIABLES
    /// <summary>
    /// While false, hover and press do nothing, but OnExit still restores the scale.
    /// </summary>
    bool activated = true;

    [SerializeField] private Image button;
    Vector3 ogScale;

    [Space(5)] [SerializeField] private UnityEvent actionWhenPress;

    #endregion

    #region METHODS

    private void Start()
    {
        // Scale recorded at Start; every shrink is relative to it, so the feedback does not
        // compound across presses.
        ogScale = button.rectTransform.localScale;
    }

    public void OnEnter()
    {
        if (!activated) return;
        button.rectTransform.localScale = ogScale * .95f;
    }

    public void OnExit()
    {
        button.rectTransform.localScale = ogScale;
    }

    public void OnPress()
    {
        if (!activated) return;
        button.rectTransform.localScale = ogScale * .9f;
        actionWhenPress.Invoke();
        Invoke("Feedback_ReturnToNormal", .1f);
        Sound_SoundPlayer.instance.Play("DialogueBeep");
    }

    public void ActivateDeactivateButton(bool activateDeActivate)
    {
        activated = activateDeActivate;
    }

    void Feedback_ReturnToNormal()
    {
        button.rectTransform.localScale = ogScale;
    }

    public void ForceAlphaColor(float alpha)
    {

    }

    public float GetAlphaColor()
    {
        return 0f;
    }

    public void SetAlphaColor(float alpha)
    {
        
    }

    public void StartButton()
    {
       
    }
    #endregion

}
