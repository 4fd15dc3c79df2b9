/// <summary>
/// A button or control the pointer can hover and press. The input managers send OnEnter, OnExit and
/// OnPress; MenuContainer starts, activates and fades its buttons through the rest.
/// </summary>
public interface I_MouseInteractuable
{
    void StartButton();
    void OnEnter();
    void OnExit();
    void OnPress();
    void ActivateDeactivateButton(bool activateDeActivate);
    void SetAlphaColor(float alpha);
    void ForceAlphaColor(float alpha);
    float GetAlphaColor();
}
