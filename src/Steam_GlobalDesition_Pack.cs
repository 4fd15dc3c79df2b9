/*
 * Shows one stage's global decision split as a fill bar and two percentages, with fades. Update
 * runs two state machines. ShowStates waits waitTime seconds after ShowInfo, then animates from
 * 50/50 toward the values from SetGlobalInfo over duration seconds. AlphaStates fades the title,
 * the percentages and the bar in or out. SetGlobalInfo should come before ShowInfo for real values
 * to show, and ResetShowers returns everything to hidden at 50%.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Steam_GlobalDesition_Pack : MonoBehaviour
{
    private enum AlphaStates { Out, FadeIn, In, FadeOut }
    private enum ShowStates { Idle, WaitABit, Grow, Showing }

    private AlphaStates alphaStates;
    [SerializeField]
    private ShowStates states;
    private bool dataReady;
    [SerializeField]
    private int stageID;

    [SerializeField]
    private TextMeshProUGUI stageName;
    [SerializeField]
    private TextMeshProUGUI[] percentages;
    [SerializeField]
    private Image filler;
    [SerializeField]
    private Image fillBase;
    [Space(10)]
    [SerializeField]
    private AnimationCurve fillCurve;
    float duration = 2;
    float waitTime = 1;
    /// <summary>
    /// These targets come from SetGlobalInfo: a percentage for each side, and the bar fill as a
    /// fraction from 0 to 1.
    /// </summary>
    private float targetDid;
    private float targetDidnt;
    private float targetFill;
    /// <summary>
    /// nt is the elapsed fill time, clamped to duration, and waitCounter counts down the delay
    /// before the fill starts.
    /// </summary>
    private float nt, waitCounter;

    private void Awake()
    {
        stageName.text = string.Empty;
        stageName.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        stageName.text = GM_LanguageTextFeeder.GetRightStageTitle(stageID);
        ResetShowers();
    }

    private void Update()
    {
        switch (states)
        {
            // Returning while waiting also skips the alpha switch for that frame, so the fade-in
            // only starts once the wait has run out.
            case ShowStates.WaitABit: { waitCounter -= Time.deltaTime; if (waitCounter > 0) return; states = ShowStates.Grow; } break;
            case ShowStates.Grow: { if (Filling()) states = ShowStates.Showing; } break;
        }
        switch (alphaStates)
        {
            // Alpharer moves alpha one step per frame, and the state only settles once it reports
            // the target reached.
            case AlphaStates.FadeIn: { if (!Alpharer(1)) { break; } else { alphaStates = AlphaStates.In; break; } }
            case AlphaStates.FadeOut: { if (Alpharer(0)) { alphaStates = AlphaStates.Out; break; } break; }
        }
    }

    public void SetGlobalInfo(float movePercentage)
    {
        targetDid = movePercentage;
        // Example: 70 gives 70 for one side, 30 for the other and a fill of 0.7.
        targetDidnt = 100 - movePercentage;
        targetFill = movePercentage / 100;
    }

    public void ResetShowers()
    {
        // This matches the point Filling lerps from, so the bar starts at the midpoint.
        filler.fillAmount = 0.5f;
        percentages[0].text = "50%"; percentages[1].text = "50%";
        var localC = new Color(stageName.color.r, stageName.color.g, stageName.color.b, 0);
        var localC2 = new Color(filler.color.r, filler.color.g, filler.color.b, 0);
        stageName.color = localC; percentages[0].color = localC; percentages[1].color = localC;
        filler.color = localC2; fillBase.color = localC2;
        nt = 0; waitCounter = waitTime;
        states = ShowStates.Idle; alphaStates = AlphaStates.Out;
    }

    /// <summary>
    /// The fill restarts from 50/50 on every call, and the fade-in begins once the wait ends.
    /// </summary>
    public void ShowInfo() { nt = 0; waitCounter = waitTime; alphaStates = AlphaStates.FadeIn; states = ShowStates.WaitABit; }
    /// <summary>
    /// Only the fade changes here; the fill state is left as it is.
    /// </summary>
    public void HideInfo() { alphaStates = AlphaStates.FadeOut; }

    private bool Filling()
    {
        nt += Time.deltaTime;
        // Clamping lets the last frame land exactly on duration, so the equality check below can
        // end the fill.
        nt = Mathf.Clamp(nt, 0, duration);

        // Example: with duration 2 and nt at 1, the curve is read at 0.5. If it returns 0.5 and
        // the target is 70, the texts show 60% and 40%.
        var animat = fillCurve.Evaluate(nt / duration);
        filler.fillAmount = Mathf.Lerp(0.5f, targetFill, animat);
        percentages[0].text = Mathf.Ceil(Mathf.Lerp(50, targetDid, animat)).ToString() + "%";
        percentages[1].text = Mathf.Ceil(Mathf.Lerp(50, targetDidnt, animat)).ToString() + "%";

        return nt == duration;
    }

    private bool Alpharer(float target)
    {
        var finalAlpha = stageName.color.a;
        // Alpha moves by 1.5 per second, so a full fade takes about two thirds of a second.
        // MoveTowards stops exactly on the target, so the equality check can end the fade.
        finalAlpha = Mathf.MoveTowards(finalAlpha, target, 1.5f * Time.deltaTime);

        var localC = new Color(stageName.color.r, stageName.color.g, stageName.color.b, finalAlpha);
        // The bar and its base share the filler's colour with the new alpha, while the texts share
        // the stage name's colour.
        var localC2 = new Color(filler.color.r, filler.color.g, filler.color.b, finalAlpha);
        stageName.color = localC; percentages[0].color = localC; percentages[1].color = localC;
        filler.color = localC2; fillBase.color = localC2;

        return finalAlpha == target;
    }
}
