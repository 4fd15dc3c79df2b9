/*
 * A selectable dialogue choice: TurnOnOff shows or hides its image and sets its label. Through the
 * mouse interface, called by the HUD raycasting code, it plays a select sound and scales up to
 * 105% on hover, resets on exit, and sends buttonID to the script processor on press.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MTR_ChoiceButton : MonoBehaviour, I_MTSR_MouseInteractions
{
    [SerializeField] private int buttonID;

    [Space(5)]
    [SerializeField] private Image theImange;
    [SerializeField] private TextMeshProUGUI theText;
    [SerializeField] private RectTransform theRect;

    public void TurnOnOff(bool isOn, string textToShow)
    {
        theImange.enabled = isOn;
        theText.text = textToShow;
    }

    public void HighlightOnOff(bool isHighlight)
    {
        float number = isHighlight ? 1.05f : 1.0f;
        theRect.localScale = Vector3.one * number;
    }

    public int GetID() { return buttonID; }

    void I_MTSR_MouseInteractions.OnPress()
    {
        MTR_ScriptProcessor.instance.GetSignalOfChoice(buttonID);
    }


    void I_MTSR_MouseInteractions.OnEnter()
    {
        Sound_SoundPlayer.instance.Play("I_Select");
        HighlightOnOff(true);
    }

    void I_MTSR_MouseInteractions.OnExit()
    {
        HighlightOnOff(false);
    }
}
