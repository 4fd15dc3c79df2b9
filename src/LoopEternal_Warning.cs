/*
 * Shows a localized warning panel that pauses the game. Start joins the text lines with line
 * breaks and hides the panel, and ShowMessage sets the time scale to zero and opens it. Update
 * counts down waitTime in unscaled time, because scaled time is frozen, and then reveals the click
 * prompt. A mouse click restores the time scale and hides both objects.
 */
using TMPro;
using UnityEngine;

public class LoopEternal_Warning : MonoBehaviour
{
    [SerializeField] private GameObject warning;
    [SerializeField] private GameObject clickState;
    [SerializeField] private TextMeshProUGUI warningText;
    [SerializeField] private TextAsset warningSource;

    private float waitTime = 8f;

    private enum WarningStates { Idle, Waiting, CanSkip }
    private WarningStates state;

    private float waitCounter;
    string[] texts;

    private void Start()
    {
        texts = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(warningSource);

        warningText.text = string.Empty;
        warningText.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(false);

        string text = "";
        // Example with three lines A, B and C: the result is A, a newline, B, two newlines, then
        // C, so the last line stands apart.
        for (int i = 0; i < texts.Length; i++)
        {
            text += texts[i];

            if (i < texts.Length - 1)
                text += "\r\n"; // Add a new line if not the last item.

            // Add an extra line if it's the second-to-last item
            if (i == (texts.Length - 2))
                text += "\r\n";
        }

        warningText.text = text;
        warning.SetActive(false);
    }

    public void ShowMessage()
    {
        Time.timeScale = 0f;

        waitCounter = waitTime;
        warning.gameObject.SetActive(true);
        clickState.gameObject.SetActive(false);
        state = WarningStates.Waiting;
    }

    private void Update()
    {
        switch (state)
        {
            case WarningStates.Waiting:
                waitCounter -= Time.unscaledDeltaTime;
                if (waitCounter > 0f) return;

                clickState.gameObject.SetActive(true);
                state = WarningStates.CanSkip;
                break;

            case WarningStates.CanSkip:
                if (!GM_ControlManager.instance.controls_MouseClick) return;

                Time.timeScale = 1f;
                state = WarningStates.Idle;
                clickState.gameObject.SetActive(false);
                warning.gameObject.SetActive(false);
                break;
        }
    }

    private void OnDisable()
    {
        // Restores the time scale if the object is disabled while the warning is still pausing the
        // game.
        Time.timeScale = 1f;
    }
}
