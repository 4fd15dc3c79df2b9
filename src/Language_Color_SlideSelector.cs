/*
 * Lets the player drag across a colour bar to set hue, saturation or value. A press switches the
 * component to evaluating. Then, on each frame while the mouse button is still held, it converts
 * the mouse position into the bar's local space and normalizes its x across the bar. It scales
 * that into the chosen setting's range and writes it straight into the config system. Releasing
 * the button returns it to idle.
 */
using UnityEngine;
using static GM_ConfigSystem;

public class Language_Color_SlideSelector : MonoBehaviour, I_MouseInteractuable
{
    private enum EvaluationState
    {
        Idle, Evaluating
    }

    [SerializeField] private GM_ConfigSystem.ConfigurationThing whatToConfigure;

    private float normalizedPosition;
    /// <summary>
    /// Last mouse position in theImage's local space, refreshed by GetIfExitState before GetValue
    /// reads it.
    /// </summary>
    private Vector2 localMousePos;

    [Space(20)]
    [SerializeField] private RectTransform theImage;

    private EvaluationState state;

    void I_MouseInteractuable.OnExit()
    { }

    void I_MouseInteractuable.OnPress()
    {
        state = EvaluationState.Evaluating;
    }

    private void Update()
    {
        switch (state)
        {
            case EvaluationState.Idle:
                break;
            case EvaluationState.Evaluating:
                // GetIfExitState also updates localMousePos, so it must run before GetValue in the
                // same frame.
                if (GetIfExitState())
                {
                    state = EvaluationState.Idle;
                    break;
                }

                SetValue(GetValue());
                break;
            default:
                break;
        }
    }

    private bool GetIfExitState()
    {
        if (!GM_ControlManager.instance.controls_MouseClick_Hold) return true;

        // A null camera is what this call expects for a Screen Space Overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            theImage,
            Input.mousePosition,
            null,
            out localMousePos
            );
        return false;
    }

    private float GetValue()
    {
        float minX = theImage.rect.xMin;
        float maxX = theImage.rect.xMax;
        // InverseLerp clamps, so dragging past either edge pins the result at 0 or 1.
        return Mathf.InverseLerp(minX, maxX, localMousePos.x);
    }

    /// <summary>
    /// Scales to the same ranges Language_ColorReally lays out: hue 0 to 1, saturation 0 to 0.5,
    /// value 0.5 to 1. For example, a mouse three quarters across gives saturation 0.375 or value
    /// 0.875.
    /// </summary>
    private void SetValue(float normalizedValue)
    {
        switch (whatToConfigure)
        {
            case GM_ConfigSystem.ConfigurationThing.None:
                break;
            case GM_ConfigSystem.ConfigurationThing.Hue:
                GM_ConfigSystem.instance.SetHueDirectly(normalizedValue);
                break;
            case GM_ConfigSystem.ConfigurationThing.Saturation:
                GM_ConfigSystem.instance.SetSaturationDirectly(normalizedValue * 0.5f);
                break;
            case GM_ConfigSystem.ConfigurationThing.Value:
                GM_ConfigSystem.instance.SetValueDirectly(normalizedValue * 0.5f + 0.5f);
                break;
            default:
                break;
        }
    }

    void I_MouseInteractuable.ActivateDeactivateButton(bool activateDeActivate)
    { }

    void I_MouseInteractuable.ForceAlphaColor(float alpha)
    { }

    /// <summary>
    /// Always reports zero alpha; the other interface members here do nothing.
    /// </summary>
    float I_MouseInteractuable.GetAlphaColor()
    {
        return 0;
    }

    void I_MouseInteractuable.OnEnter()
    { }

    void I_MouseInteractuable.SetAlphaColor(float alpha)
    { }

    void I_MouseInteractuable.StartButton()
    { }
}
