/*
 * Plays a stage's description line by line and later fades it out along with a continue prompt. A
 * caller invokes ShowDescriptionText once per frame, and each call runs one step of a state
 * machine. That machine first lays out all lines together so TextMeshPro auto-sizes the font, then
 * freezes that size. Each line is then faded in through a rich-text alpha tag and held before the
 * next one starts. Finished lines accumulate in stablishedText, and SkipText, SkipPropmt and
 * HideDescriptionAndPrompt let the caller jump ahead or fade everything out.
 */
using UnityEngine;
using TMPro;

public class InGameMaster_LeveDescriptionShower : MonoBehaviour
{
    enum ShowStates
    {
        Setup_PutText,
        Setup_WaitAFrame,
        Setup_PrepareMachine,
        EvaluateAndDoTheThing,
        WriteNextLine,
        FadeIn,
        Wait,
        TextReady,
        Skip
    }
    ShowStates state;

    /// <summary>
    /// At 0.65 alpha per second a line takes about 1.54 seconds to become fully opaque; showTime
    /// then holds it for 1.5 seconds.
    /// </summary>
    float fadeSpeed = 0.65f;
    float showTime = 1.5f;

    [SerializeField] TextMeshProUGUI textShower;
    [SerializeField] UnityEngine.UI.Image continuePrompt;
    [Space(15)]
    [SerializeField] TextAsset stageDescription;

    string[] linesToShow;

    float fadeTimer;
    int currentLineIndex;

    string stablishedText;

    float timeCounter;
    float fadeCounter;


    Color textColor;
    Color promptColor;


    private void Start()
    {

        linesToShow = GM_LanguageTextFeeder.GetStageDescription(stageDescription);

        textShower.font = GM_ConfigSystem.instance.GetRightFontForLanguage(false);
        textShower.gameObject.SetActive(true);
        textShower.text = "";

        // Forced opaque because this is the color restored after the invisible layout pass.
        textColor = textShower.color;
        textColor.a = 1f;

        promptColor = continuePrompt.color;
        promptColor.a = 0f;
        continuePrompt.color = promptColor;
    }

    public bool ShowDescriptionText()
    {
        switch (state)
        {
            // All lines are laid out together and invisibly, so auto-sizing picks one font size
            // that fits the whole description.
            case ShowStates.Setup_PutText:
                textShower.color = Color.clear;
                textShower.enableAutoSizing = true;
                textShower.text = string.Join("\n\n", linesToShow);
                state = ShowStates.Setup_WaitAFrame;
                break;
            case ShowStates.Setup_WaitAFrame:
                textShower.ForceMeshUpdate();
                state = ShowStates.Setup_PrepareMachine;
                break;
            case ShowStates.Setup_PrepareMachine:
                // fontSize now holds the auto-sized value; turning auto-sizing off and writing the
                // value back freezes that size while lines appear one by one.
                float sizeToSave = textShower.fontSize;

                textShower.enableAutoSizing = false;
                textShower.fontSize = sizeToSave;

                textShower.text = string.Empty;
                textShower.color = textColor;
                state = ShowStates.WriteNextLine;

                break;

            case ShowStates.WriteNextLine:
                timeCounter = showTime;
                fadeCounter = 0;
                state = ShowStates.FadeIn;
                break;

            case ShowStates.FadeIn:
                string lineToShow = "";
                // The fading line is appended after the finished ones; for example, fadeCounter
                // 0.5 gives floor(127.5) = 127, which becomes the tag <alpha=#7F>.
                bool done = AlphaText(linesToShow[currentLineIndex], out lineToShow);

                textShower.text = stablishedText + lineToShow;

                if (done)
                {
                    // The line is stored without the alpha tag, so finished lines draw fully
                    // opaque.
                    stablishedText += linesToShow[currentLineIndex] + "\n\n";
                    state = ShowStates.Wait;
                }
                break;
            case ShowStates.Wait:


                if (TimeWaiter())
                {
                    currentLineIndex += 1;
                    // True is returned only after the last line's hold time ends.
                    if (currentLineIndex > linesToShow.Length - 1)
                    {
                        return true;
                    }
                    else
                    {
                        state = ShowStates.WriteNextLine;
                    }
                }
                break;
            default:
                break;
        }
        return false;
    }

    bool AlphaText(string inputText, out string outputText)
    {
        fadeCounter = Mathf.MoveTowards(fadeCounter, 1f, fadeSpeed * Time.deltaTime);
        string hexNumberForAlpa = Mathf.FloorToInt(fadeCounter * 255f).ToString("X2");
        outputText = "<alpha=#" + hexNumberForAlpa + ">" + inputText + "\n\n";

        return fadeCounter == 1f;
    }
    bool TimeWaiter()
    {
        timeCounter -= Time.deltaTime;
        return timeCounter <= 0;
    }

    public bool HideDescriptionAndPrompt(float target)
    {
        // The prompt takes the text's alpha and both move 2 per second, so going from 1 to 0 takes
        // 0.5 seconds; MoveTowards lands exactly on the target, which lets the equality check end
        // the fade.
        float alpha = textShower.color.a;
        alpha = Mathf.MoveTowards(alpha, target, 2f * Time.deltaTime);
        textShower.color = new Color(textColor.r, textColor.g, textColor.b, alpha);
        continuePrompt.color = new Color(promptColor.r, promptColor.g, promptColor.b, alpha);
        return target == alpha;
    }

    public void SkipText()
    {
        string textToShow = "";
        for (int i = 0; i < linesToShow.Length; i++)
        {
            textToShow += linesToShow[i] + "\n\n";
        }
        textShower.text = textToShow;
    }

    public bool Alpha_ContinuePrompt(float target)
    {
        float alpha = continuePrompt.color.a;
        alpha = Mathf.MoveTowards(alpha, 1f, 0.5f * Time.deltaTime);
        continuePrompt.color = new Color(promptColor.r, promptColor.g, promptColor.b, alpha);
        return target == alpha;
    }
    public void SkipPropmt()
    {
        continuePrompt.color = new Color(promptColor.r, promptColor.g, promptColor.b, 1f);
    }

}
