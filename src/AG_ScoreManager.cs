/*
 * Tallies the end-of-stage bonuses and plays them back as a timed reveal. During play other
 * scripts feed it damage taken, healing items used and speed bonuses; Scoring_SetScoresShow,
 * called when the stage is won, computes the breakdown, writes it into the value texts and starts
 * the state machine in Update. That machine waits, fades a cover image to black, sends the total
 * to the leaderboard, reveals the texts one at a time on a timer or a click, then awards points
 * through the level flow and waits for a last click to finish and save the stage. Start fills the
 * labels from a language text asset and hides every text until its reveal.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AG_ScoreManager : MonoBehaviour
{
    public static AG_ScoreManager instance;

    [SerializeField] ScoringStates states;
    [Space(20)]
    [Header("Feedback")]    
    [SerializeField] Sound_SoundPlayer babySoundPlayer;
    [SerializeField] Image coverer;
    [SerializeField] AudioSource soundSource;
    [SerializeField] AudioClip[] loadNShow;
    /// <summary>
    /// Alternates between clips 0 and 1 on each reveal.
    /// </summary>
    int soundIndex;
    float timeCounter;
    /// <summary>
    /// Seconds spent in WaitABit, Wait and WaitExit.
    /// </summary>
    float waitBefore = 1, waitBetween = 0.75f, waitForExit = 1f;
    [Header("Language")]
    [Space(10)]
    [SerializeField] TextMeshProUGUI finalScoreText;
    [SerializeField] TextMeshProUGUI globalScoreText;
    [SerializeField] TextMeshProUGUI leaveText;
    /// <summary>
    /// Even indices hold labels and odd indices hold values, and they are revealed in index order,
    /// so each label appears just before its value.
    /// </summary>
    [SerializeField] TextMeshProUGUI[] scoreText;
    [SerializeField] TextAsset textSource;
    int textIndex;
    int noItemBonus = 6000, noDamageBonus = 250;
    /// <summary>
    /// Starts at 40, drops by one per hit and stops at 0.
    /// </summary>
    int healthMantain = 40, healthUsed;

    int stageScore, speedScore, healthScore, noItemScore, total;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        finalScoreText.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        globalScoreText.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        leaveText.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        scoreText[0].font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        scoreText[2].font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        scoreText[4].font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        scoreText[6].font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        scoreText[8].font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);


        // The entries map 0 to the final title, 1 to 5 to the five labels, 6 to the global text
        // and 7 to the leave text, so the source needs at least 8 entries.
        string[] holder = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(textSource);

        finalScoreText.text = holder[0];
        globalScoreText.text = holder[6];
        leaveText.text = holder[7];
        scoreText[0].text = holder[1];
        scoreText[2].text = holder[2];
        scoreText[4].text = holder[3];
        scoreText[6].text = holder[4];
        scoreText[8].text = holder[5];
    


        finalScoreText.gameObject.SetActive(false);
        globalScoreText.gameObject.SetActive(false);
        leaveText.gameObject.SetActive(false);
        scoreText[0].gameObject.SetActive(false);
        scoreText[1].gameObject.SetActive(false);
        scoreText[2].gameObject.SetActive(false);
        scoreText[3].gameObject.SetActive(false);
        scoreText[4].gameObject.SetActive(false);
        scoreText[5].gameObject.SetActive(false);
        scoreText[6].gameObject.SetActive(false);
        scoreText[7].gameObject.SetActive(false);
        scoreText[8].gameObject.SetActive(false);
        scoreText[9].gameObject.SetActive(false);
        // The cover starts fully transparent so the fade in ToBlack begins from alpha 0.
        coverer.color = new Color(coverer.color.r, coverer.color.g, coverer.color.b, 0);
        coverer.gameObject.SetActive(false);
    }

    void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            return;
        }

        Scoring_StateMachine();
    }



    public void Score_healtItemUsed()
    {
        // Each call lowers the no-item bonus by 1000.
        healthUsed++;
    }

    public void Score_DamageTaken()
    {
        healthMantain--;
        if(healthMantain <= 0)
        {
            healthMantain = 0;
        }
    }

    public void Score_AddSpeedBonus(int speedBonus)
    {
        speedScore += speedBonus;
    }

    public void Scoring_SetScoresShow()
    {
        stageScore = AG_Manager.instance.player_Score;
        // Example: 3 hits leave 37, giving 9250; with no items used noItemScore is 6000, with one
        // it is 5000, and with seven it goes to -1000, because nothing stops it below zero.
        healthScore = noDamageBonus * healthMantain;
        noItemScore = noItemBonus - (1000 * healthUsed);
        total = stageScore + noItemScore + speedScore + healthScore;

        scoreText[1].text = stageScore.ToString();
        scoreText[3].text = speedScore.ToString();
        scoreText[5].text = healthScore.ToString();
        scoreText[7].text = noItemScore.ToString();
        scoreText[9].text = total.ToString();

        coverer.gameObject.SetActive(true);
        // A 3-second pause before the fade, longer than waitBefore.
        timeCounter = 3;
        states = ScoringStates.WaitBeforeShow;
    }

    void Scoring_StateMachine()
    {
        switch (states)
        {
            case ScoringStates.Idle:
                break;
            case ScoringStates.WaitBeforeShow:
                if (Waiter())
                {
                    babySoundPlayer.FadeOut("Cry", 1f);
                    states = ScoringStates.ToBlack;
                }
                break;
            case ScoringStates.ToBlack:
                // The fade moves alpha by 1 per second, so reaching black takes about one second.
                if (DoAlpha(1.0f))
                {
                    timeCounter = waitBefore;
                    soundSource.clip = loadNShow[1];
                    soundSource.Play();
                    // Sent once, on the frame the screen finishes going black.
                    AG_LeaderboardManager.instance.Leaderboard_WriteEntry(total);
                    finalScoreText.gameObject.SetActive(true);
                    globalScoreText.gameObject.SetActive(true);
                    states = ScoringStates.WaitABit;

                }
                break;
            case ScoringStates.WaitABit:
                if (Waiter())
                {
                    states = ScoringStates.Show;
                }
                // A click skips the rest of the wait; when the timer and the click land in the
                // same frame both set Show, with the same result.
                if (GM_ControlManager.instance.controls_MouseClick)
                {
                    states = ScoringStates.Show;
                }
                break;
            case ScoringStates.Show:
                // The first reveal plays clip 0, then 1, 0, 1 and so on.
                soundSource.clip = loadNShow[soundIndex];
                soundIndex = (soundIndex + 1) % 2;
                soundSource.Play();
                scoreText[textIndex].gameObject.SetActive(true);
                textIndex++;
                // With 10 texts, revealing index 9 makes textIndex 10, which moves to WaitExit;
                // until then each reveal waits 0.75 seconds.
                if (textIndex > scoreText.Length - 1)
                {
                    timeCounter = waitForExit;
                    states = ScoringStates.WaitExit;
                    return;
                }
                timeCounter = waitBetween;
                states = ScoringStates.Wait;
                break;
            case ScoringStates.Wait:
                if (Waiter())
                {
                    states = ScoringStates.Show;
                }
                if (GM_ControlManager.instance.controls_MouseClick)
                {
                    states = ScoringStates.Show;
                }
                break;
            case ScoringStates.WaitExit:
                if (Waiter())
                {
                    leaveText.gameObject.SetActive(true);
                    soundSource.clip = loadNShow[1];
                    soundSource.Play();
                    InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
                    states = ScoringStates.OnExit;
                }
                // The timer and the click do the same thing; only one of them runs in a frame.
                else if (GM_ControlManager.instance.controls_MouseClick)
                {
                    leaveText.gameObject.SetActive(true);
                    soundSource.clip = loadNShow[1];
                    soundSource.Play();
                    InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
                    states = ScoringStates.OnExit;
                }
                break;
            case ScoringStates.OnExit:
                if (GM_ControlManager.instance.controls_MouseClick)
                {
                    // Exiting has no case, so the machine stays there for good.
                    InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
                    states = ScoringStates.Exiting;
                }
                break;
            default:
                break;
        }
    }

    bool DoAlpha(float target)
    {
        float holder = coverer.color.a;
        holder = Mathf.MoveTowards(holder, target, 1 * Time.deltaTime);
        coverer.color = new Color(coverer.color.r, coverer.color.g, coverer.color.b, holder);
        // The equality check works because MoveTowards returns exactly the target once it is
        // within one step.
        return holder == target;
    }

    bool Waiter()
    {
        timeCounter -= Time.deltaTime;
        // One counter serves every wait state, and each transition sets it before entering the
        // next wait.
        return timeCounter <= 0;
    }


    [ContextMenu("Leadertest")]
    void Leaderboardtesterer()
    {
        coverer.gameObject.SetActive(true);
        timeCounter = 3;
        states = ScoringStates.WaitBeforeShow;
        total = 69696969;
        AG_LeaderboardManager.instance.Leaderboard_WriteEntry(total);
    }

    enum ScoringStates
    {
        Idle,
        WaitBeforeShow,
        ToBlack,
        WaitABit,
        Show,
        Wait,
        WaitExit,
        OnExit,
        Exiting
    }
}
