/*
 * Runs the LoopEternal stage as a state machine that advances only while the level flow controller
 * reports InGame. On its first such frame it switches the game director's state and goes idle.
 * StartLevelTimer begins counting time on the loop, shown as HH:MM:SS, and an achievement is
 * granted once the count reaches extraTime. When the trolley enters the trigger, points are
 * awarded and the floored time is posted to the leaderboard if Steam is initialized. After a
 * three-second delay the stage is finished and saved.
 */
using TMPro;
using UnityEngine;

public class LoopEternal_StageFlow : MonoBehaviour
{
    [SerializeField] private float timeOnLoop;
    [SerializeField] private TextMeshPro timeDisplayer;

    [Space(30)]
    [SerializeField] private State state;
    private enum State { WaitForText, Idle, DoCountdown, StageWasWon, ExitingLevel, Exit }
    /// <summary>
    /// Counted down with scaled time in State_ExitingLevel and never reset, so the exit delay runs
    /// once.
    /// </summary>
    private float waitForExit = 3f;

    [Space(30)]
    [SerializeField] private Collider trigger;

    private string leaderboardName = "LB_LoopEternal";
    private float extraTime = 300f; // 5 minutes
    private string achivementName = "ACH_ABSURDISM";
    /// <summary>
    /// Stops GiveAchievement from being called again on every later frame once the threshold has
    /// been passed.
    /// </summary>
    private bool achivementGiven;

    private void Start()
    {
        timeDisplayer.text = TimeFormater(0.0f);
    }

    private void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;

        switch (state)
        {
            // Idle, StageWasWon and Exit do nothing per frame.
            default:
                break;

            case State.WaitForText:
                GM_GameDirector.instance.ChangeGameState(GM_GameDirector.GameState.LoopEternal);
                state = State.Idle;
                break;

            case State.DoCountdown:
                State_DoCountdown();
                State_PlayerWon();
                break;

            case State.ExitingLevel:
                State_ExitingLevel();
                break;
        }
    }

    private void LevelCountdown()
    {
        timeOnLoop += Time.deltaTime;
        timeDisplayer.text = TimeFormater(timeOnLoop);
    }

    private void GetIfAchivement()
    {
        if (achivementGiven) return;
        if (timeOnLoop < extraTime) return;

        Steam_AchivementManager.instance.GiveAchievement(achivementName);
        achivementGiven = true;
    }

    private string TimeFormater(float timeInSeconds)
    {
        // Example: 3725.6 seconds floors to 3725, giving 1 hour, 2 minutes and 5 seconds, shown as
        // 01:02:05.
        int totalSeconds = Mathf.FloorToInt(timeInSeconds);
        int hours = totalSeconds / 3600;
        int minutes = (totalSeconds % 3600) / 60;
        int seconds = totalSeconds % 60;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    private void State_DoCountdown()
    {
        LevelCountdown();
    }

    private void State_PlayerWon()
    {
        GetIfAchivement();
    }

    private void State_ExitingLevel()
    {
        waitForExit -= Time.deltaTime;
        if (waitForExit > 0f) return;

        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
        state = State.Exit;
    }

    private void Save_LeaderboardEntry()
    {
        if (!SteamManager.Initialized) return;
        Steam_LeaderboardManager.instance.SetNewLeaderboardEntry_Time(Mathf.FloorToInt(timeOnLoop));
    }

    public void StartLevelTimer()
    {
        state = State.DoCountdown;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag != "Trolley") return;
        // The collider is disabled first so that the point award and leaderboard post are not
        // repeated by another entry.
        trigger.enabled = false;

        InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
        Save_LeaderboardEntry();

        state = State.ExitingLevel;
    }

    public void SetPrematuralyStageExit()
    {
        state = State.ExitingLevel;
    }
}
