/*
 * Runs a looping news ticker as a state machine: it waits, picks a line, plays a spin, zoom and
 * fade-in from curves, holds the line, then fades it out and starts again. The single counter is
 * shared by every phase, and each transition sets counter to the value the next phase expects.
 * Lines are chosen from money-tier text plus text for each building type the player owns, or from
 * the won text once the stage is won. The whole ticker pauses while the level is not in the InGame
 * state.
 */
using TMPro;
using UnityEngine;

public class Trolleypoly_News : MonoBehaviour {

    [SerializeField]
    NewsStates states;

    /// <summary>
    /// The states run in declaration order and FadeOut leads back to WaitingForTime.
    /// </summary>
    enum NewsStates { WaitingForTime, GetNews, SpinnyZoomAlfa, NewsTime, FadeOut }

    [Space(10)]
    [SerializeField]
    TextMeshProUGUI theText;
    /// <summary>
    /// counter counts down in the wait and hold phases, up from 0 to 1 during the spin, and down
    /// from 1 to 0 during the fade.
    /// </summary>
    float counter;

    [Space(10)]
    [SerializeField]
    AnimationCurve scale;

    [SerializeField]
    AnimationCurve spin;

    [SerializeField]
    AnimationCurve alpha;

    [Space(20)]
    [SerializeField]
    private float timeWaiting = 10;
    [SerializeField]
    private float timeInSpin = .75f;
    [SerializeField]
    private float timeInNews = 5;
    [SerializeField]
    private float timeInFadeout = 1;

    [Space(20)]
    [SerializeField]
    TextAsset failure;
    [SerializeField]
    TextAsset progress;
    [SerializeField]
    TextAsset success;
    [SerializeField]
    TextAsset won;
    [SerializeField]
    TextAsset philosopher;
    [SerializeField]
    TextAsset shower;
    [SerializeField]
    TextAsset university;
    [SerializeField]
    TextAsset pub;
    [SerializeField]
    TextAsset trolley;

    string[] failure_Lines;
    string[] progress_Lines;
    string[] success_Lines;
    string[] won_Lines;
    string[] currentState_Lines;

    string[] philosopher_Lines;
    string[] shower_Lines;
    string[] university_Lines;
    string[] pub_Lines;
    string[] trolley_Lines;

    string[] allTheFuckingLines;

    /// <summary>
    /// Both thresholds are compared against lifetime totalMoney, not against spendable money.
    /// </summary>
    float successTH = 400000000;
    float progressTH = 200000000;
    private float wonTH;

    void Start() {

        // All line arrays are filled once here, so a later change of language does not reach them.
        failure_Lines = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(failure);
        progress_Lines = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(progress);
        success_Lines = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(success);
        won_Lines = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(won);

        philosopher_Lines = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(philosopher);
        shower_Lines = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(shower);
        university_Lines = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(university);
        pub_Lines = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(pub);
        trolley_Lines = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(trolley);

        // The first headline therefore appears after timeWaiting seconds.
        counter = timeWaiting;
    }

    void Update() {

        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) {
            return;
        }

        switch (states) {

            case NewsStates.WaitingForTime:
                if (TimeWaiter()) {
                    // Spining counts up from 0, so counter has to be reset before the spin phase.
                    counter = 0;
                    states = NewsStates.GetNews;
                }
                break;

            case NewsStates.GetNews:
                // The text is swapped in a single frame, before the animation starts from scale
                // and alpha at curve time 0.
                theText.text = GetRandomLine();
                states = NewsStates.SpinnyZoomAlfa;
                break;
            case NewsStates.SpinnyZoomAlfa:

                if (Spining()) {
                    counter = timeInNews;
                    states = NewsStates.NewsTime;
                }

                break;
            case NewsStates.NewsTime:
                if (TimeWaiter()) {
                    // Exiting clamps counter into 0 to 1 and counts down, so starting it at 1
                    // makes the fade take about one second.
                    counter = 1;
                    states = NewsStates.FadeOut;
                }
                break;
            case NewsStates.FadeOut:

                if (Exiting()) {
                    counter = timeWaiting;
                    states = NewsStates.WaitingForTime;
                }

                break;
        }

    }


    private string[] GetStateLines() {

        // The double total is cast to float for the threshold checks.
        float moneyOnCount = (float) Trolleypoly_PlayerData_Manager.instance.playerData.totalMoney;

        // The checks are strict: exactly 400000000 gives progress lines, and 250000000 also gives
        // progress lines.
        if (moneyOnCount > successTH) {
            return success_Lines;
        }

        if (moneyOnCount > progressTH) {
            return progress_Lines;
        }

        return failure_Lines;
    }

    /// <summary>
    /// The whole source array is appended when amount is above zero, so owning 1 or 30 buildings
    /// adds the same lines once.
    /// </summary>
    private void DoIt(int amount, ref System.Collections.Generic.List<string> lines, string[] sourceArray) {
        if (amount > 0)
            foreach (string line in sourceArray) {
                lines.Add(line);
            }
    }

    private string GetRandomLine() {


        // Once the stage is won, only won lines are offered and the building pools are ignored.
        if(Trolleypoly_PlayerData_Manager.instance.playerData.stageWonAlready) {
            return won_Lines[Random.Range(0, won_Lines.Length)];
        }


        // Each line in the pool is equally likely: 10 tier lines plus 4 shower lines give each
        // line a 1-in-14 chance.
        System.Collections.Generic.List<string> currentAvailableLines = new System.Collections.Generic.List<string>();
        currentState_Lines = GetStateLines();
        foreach (string line in currentState_Lines) {
            currentAvailableLines.Add(line);
        }

        //Saves the Most MESSIY Case EVER
        DoIt(Trolleypoly_PlayerData_Manager.instance.playerData.buildings[0].buildings_owned, ref currentAvailableLines, philosopher_Lines);
        // The buildings array is read by position, so it needs at least five entries, in the order
        // philosopher, shower, university, pub, trolley.
        DoIt(Trolleypoly_PlayerData_Manager.instance.playerData.buildings[1].buildings_owned, ref currentAvailableLines, shower_Lines);
        DoIt(Trolleypoly_PlayerData_Manager.instance.playerData.buildings[2].buildings_owned, ref currentAvailableLines, university_Lines);
        DoIt(Trolleypoly_PlayerData_Manager.instance.playerData.buildings[3].buildings_owned, ref currentAvailableLines, pub_Lines);
        DoIt(Trolleypoly_PlayerData_Manager.instance.playerData.buildings[4].buildings_owned, ref currentAvailableLines, trolley_Lines);


        // The integer Random.Range excludes its upper bound, so every index from 0 to Count-1 can
        // be picked.
        return currentAvailableLines[Random.Range(0, currentAvailableLines.Count)];
    }

    /// <summary>
    /// Returns true on the first frame counter reaches zero or below, and the caller then resets
    /// counter.
    /// </summary>
    bool TimeWaiter() {
        counter -= Time.deltaTime;

        if (counter > 0) {
            return false;
        }

        return true;
    }


    bool Spining() {
        counter += Time.deltaTime;

        // Clamping lets counter land on exactly 1, so the equality check below can succeed.
        counter = Mathf.Clamp01(counter);

        // The phase always lasts one unit of counter, and timeInSpin only scales the curve time:
        // with 0.75, the curves are sampled from 0 up to about 1.33.
        float pos1 = counter / timeInSpin;


        theText.rectTransform.localScale = Vector3.one * scale.Evaluate(pos1);
        theText.color = new Color(theText.color.r, theText.color.g, theText.color.b, alpha.Evaluate(pos1));

        if (counter == 1) {
            return true;
        }

        return false;
    }

    bool Exiting() {
        counter -= Time.deltaTime;

        counter = Mathf.Clamp01(counter);

        // The alpha curve is played backward from 1/timeInSpin down to 0 while counter falls.
        float pos1 = counter / timeInSpin;

        theText.color = new Color(theText.color.r, theText.color.g, theText.color.b, alpha.Evaluate(pos1));

        // Clamp01 returns exactly 0 once counter falls below it, so this exact comparison ends the
        // fade.
        if (counter == 0) {
            return true;
        }

        return false;
    }
}
