/*
 * A menu button driven through the mouse-interaction interface. StartButton must run first, since
 * it caches the child label and image and derives the hover and press sizes from the label's
 * starting scale. Hover grows the label and leaving restores it. Pressing snaps it small, invokes
 * the configured event, and lets Update grow it back on unscaled time, so it still animates when
 * time scale is zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Buttons : MonoBehaviour, I_MouseInteractuable
{
    TextMeshProUGUI text;
    Image image;

    /// <summary>
    /// Example: a starting scale of 1 gives 1.25 on hover and 0.6 on press.
    /// </summary>
    float ogSize;
    float bigSize;
    float smallSize;

    /// <summary>
    /// At 1000 units per second, each scale change completes within a frame at normal frame rates,
    /// so the press shrink shows only briefly.
    /// </summary>
    float scaleSpeed = 1000;
    bool doScale;
    float scaleTarget;

    [Space(10)]
    [SerializeField] UnityEvent itTriggers;

    // INTERFACE
    void I_MouseInteractuable.StartButton()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
        image = GetComponent<Image>();

        ogSize = text.rectTransform.localScale.x;
        bigSize = ogSize * 1.25f;
        smallSize = ogSize * 0.6f;
    }
    void Update()
    {
        if (!doScale)
            return;

        // Drives all three axes to a uniform target, though only x is checked to stop.
        text.rectTransform.localScale = Vector3.MoveTowards(text.rectTransform.localScale, Vector3.one * scaleTarget, scaleSpeed * Time.unscaledDeltaTime);
        if (text.rectTransform.localScale.x == scaleTarget)
            doScale = false;
    }
    void I_MouseInteractuable.OnEnter()
    {
        doScale = true;
        scaleTarget = bigSize;

        Sound_SoundPlayer.instance.Play("I_Select");
    }
    void I_MouseInteractuable.OnPress()
    {
        doScale = true;
        scaleTarget = ogSize;

        text.rectTransform.localScale = Vector3.one * smallSize;

        Sound_SoundPlayer.instance.Play("I_Confirm");
        itTriggers.Invoke();
    }
    void I_MouseInteractuable.OnExit()
    {
        doScale = true;
        scaleTarget = ogSize;
    }
    void I_MouseInteractuable.ForceAlphaColor(float alpha)
    {
        // Looks up the label itself, so this works even before StartButton has run.
        text = GetComponentInChildren<TextMeshProUGUI>();
        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
    }
    void I_MouseInteractuable.SetAlphaColor(float alpha)
    {
        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
    }
    void I_MouseInteractuable.ActivateDeactivateButton(bool activateDeActivate)
    {
        // Turning off raycastTarget stops the image receiving pointer hits, disabling the button
        // while leaving it visible.
        image.raycastTarget = activateDeActivate;
    }
    float I_MouseInteractuable.GetAlphaColor()
    {
        return text.color.a;
    }
}
