/// <summary>
/// A button of the visual novel's screen. MTR_HUDInteractions sends it the pointer's enter, exit
/// and press.
/// </summary>
public interface I_MTSR_MouseInteractions
{
    void OnEnter();
    void OnExit();
    void OnPress();
}
