/*
 * Shows a one-time welcome popup in the VIP area, remembered through the vipWelcomeShown
 * PlayerPrefs key. On a first visit, Start fills the text from welcomeSource, hides the popup and
 * disables colls; Update then waits 1.9 seconds, pauses the game with Time.timeScale at 0, grows
 * the popup, holds it for waitTime seconds, shrinks it, then restores time, sets the key to 1 and
 * re-enables the colliders. All timers use unscaled time so they keep running while the game is
 * paused.
 */
using UnityEngine;
using TMPro;

public class VIPArea_Welcome : MonoBehaviour
{
    [SerializeField] private RectTransform welcome;
    [SerializeField] private AnimationCurve popUpAnim;

    [SerializeField] private TextMeshProUGUI welocomeText;
    [SerializeField] private TextAsset welcomeSource;

    private WelcomeState state;
    private float waitCounter = 0f;

    [Space(10)]
    [SerializeField] private BoxCollider[] colls;

    //-------------
    private float waitTime = 18f;
    private string[] texts;

    private string vipMessageWasShownBefore = "vipWelcomeShown";

    private float popCounter;
    private float popSpeed = 3.5f;

    private void Start()
    {
        if (PlayerPrefs.HasKey(vipMessageWasShownBefore) == false)
        {
            PlayerPrefs.SetInt(vipMessageWasShownBefore, 0);
        }

        // Already shown: hide the popup and leave state at its default, Idle, so Update does
        // nothing and colls are left as they are.
        if (PlayerPrefs.GetInt(vipMessageWasShownBefore) == 1) { welcome.localScale = Vector3.zero; welcome.gameObject.SetActive(false); return; }

        //-------------

        texts = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(welcomeSource);
        welocomeText.text = string.Empty;
        welocomeText.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(false);

        // Lines are joined with CRLF, with no separator after the last.
        string fuseText = "";
        for (int i = 0; i < texts.Length; i++)
        {
            fuseText += texts[i];
            if (i < texts.Length - 1)
            {
                fuseText += "\r\n";
            }
        }

        welocomeText.text = fuseText;

        welcome.localScale = Vector3.zero;
        welcome.gameObject.SetActive(false);
        waitCounter = 1.9f;

        foreach (var coll in colls)
        {
            coll.enabled = false;
        }

        state = WelcomeState.Waiting;
    }

    private void Update()
    {
        switch (state)
        {
            case WelcomeState.Idle:
                break;

            case WelcomeState.Waiting:
                
                waitCounter -= Time.unscaledDeltaTime;
                if (waitCounter > 0) { return; }
                Time.timeScale = 0f;
                welcome.gameObject.SetActive(true);
                popCounter = 0;
                state = WelcomeState.Enlarge;
                break;

            case WelcomeState.Enlarge:

                // Shrink later starts from the popCounter of 1 that this phase leaves.
                if (PopUpper(1f, 1f))
                {
                    waitCounter = waitTime;
                    state = WelcomeState.InMessage;
                }

                break;

            case WelcomeState.InMessage:
                waitCounter -= Time.unscaledDeltaTime;
                if (waitCounter > 0) { return; }

                state = WelcomeState.Shrink;

                break;

            case WelcomeState.Shrink:

                if (PopUpper(-1f, 0f))
                {
                    Time.timeScale = 1f;
                    welcome.gameObject.SetActive(false);
                    PlayerPrefs.SetInt(vipMessageWasShownBefore, 1);

                    foreach (var coll in colls)
                    {
                        coll.enabled = true;
                    }

                    state = WelcomeState.Idle;
                }

                break;
        }
    }

    /// <summary>
    /// Advances popCounter by unscaled time times multiplier times popSpeed, clamped to 0..1, and
    /// scales the popup by the curve. The clamp lands exactly on 0 or 1, which lets the exact
    /// equality with target end the phase. Example: at popSpeed 3.5 a full grow or shrink takes
    /// about 0.29 seconds.
    /// </summary>
    private bool PopUpper(float multiplier, float target)
    {
        popCounter += Time.unscaledDeltaTime * multiplier * popSpeed;
        popCounter = Mathf.Clamp01(popCounter);
        welcome.localScale = Vector3.one * popUpAnim.Evaluate(popCounter);

        return target == popCounter;

    }


    private enum WelcomeState
    {
        Idle, Waiting, Enlarge, InMessage, Shrink
    }
}
