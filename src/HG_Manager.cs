/*
 * Runs the stage's progress. While the level flow is in game, distance grows each frame by
 * deltaTime × multiplier × trolleyMovement, and crossing set distances switches on the HUD meters,
 * the pop-ups, the station and finally the win. Each threshold fires once, guarded by its own
 * bool. A loss comes in from outside through StageWasLost. Both endings clear the meters and
 * pop-ups, wait five seconds, award points and ask the level flow to finish and save. The static
 * instance is set in Awake for other scripts to use.
 */
using UnityEngine;
using UnityEngine.UI;

public class HG_Manager : MonoBehaviour
{
    public static HG_Manager instance;

    public enum StageStates { WaitForStage, Moving, StageWon, StageFailed, Resolved }
    public StageStates state;

    [Space(10), Header("------------------------")]
    public float trolleyMovement;

    [Space(20), SerializeField] private float distanceTraveled;

    [Header("------------------------")]
    [Space(10), SerializeField] public float multiplier = 2f;
    [SerializeField] private float strenghtStart = 1.5f;
    [SerializeField] private float breathingStart = 60f;
    [SerializeField] private float balanceStart = 120f;
    [SerializeField] private float spamStart = 200f;
    [SerializeField] private float stationStart = 260f;
    [SerializeField] private float winStart = 300f;


    private float strSNT = 0.0025f, breSNT = 0.1f, balSNT = 0.3f, spmSNT = 0.6f, statVAL = 40f;
    private float stageDuration = 400f;

    private bool strenghtOut, breathingOut, balanceOut, spamOut, stationOut, win;




    private void Awake()
    {
        instance = this;
    }



    /// <summary>
    /// Replaces the serialized thresholds with fractions of stageDuration. With 400 they become
    /// strength 1, breathing 40, balance 120, spam 240, station 360 and win 400, so values typed in
    /// the inspector do not survive into play.
    /// </summary>
    private void Start()
    {
        strenghtStart = stageDuration * strSNT;
        breathingStart = stageDuration * breSNT;
        balanceStart = stageDuration * balSNT;
        spamStart = stageDuration * spmSNT;
        stationStart = stageDuration - statVAL;
        winStart = stageDuration;

    }



    private void Update()
    {
        // Nothing here advances, not even the exit countdown, unless the level flow reports
        // InGame; Resolved has no case and so idles.
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;


        switch (state)
        {
            case StageStates.WaitForStage:
                StartStage();
                break;
            case StageStates.Moving:
                TravelCounter();
                break;
            case StageStates.StageWon:
                StageWon();
                break;
            case StageStates.StageFailed:
                StageLost();
                break;
        }
    }



    private void StartStage()
    {
        state = StageStates.Moving;
    }


    
    private void TravelCounter()
    {
        // Example: multiplier 2 and trolleyMovement 0.5 (half strength) give 1 unit per second, so
        // reaching winStart 400 takes 400 s; at full strength it takes 200 s. The HUD gets the
        // ratio to winStart, rising from 0 to about 1.
        distanceTraveled += Time.deltaTime * multiplier * trolleyMovement;
        HG_HUD_Feedback.instance.Update_Progres(distanceTraveled / winStart);
        if (distanceTraveled > strenghtStart && !strenghtOut)
        {
            HG_HUD_Feedback.instance.strenghtState = HG_HUD_Feedback.ValueState.Enter;
            strenghtOut = true;
        }
        if (distanceTraveled > breathingStart && !breathingOut)
        {
            HG_HUD_Feedback.instance.breathingState = HG_HUD_Feedback.ValueState.Enter;
            breathingOut = true;
        }
        if (distanceTraveled > balanceStart && !balanceOut)
        {
            HG_HUD_Feedback.instance.balanceState = HG_HUD_Feedback.ValueState.Enter;
            balanceOut = true;
        }
        if( distanceTraveled > spamStart && !spamOut)
        {
            HG_FeedbackMaster.instance.ActivatePopUps();
            spamOut = true;
        }
        if (distanceTraveled > stationStart && !stationOut)
        {
            stationOut = true;
            HG_FeedbackMaster.instance.ActivateStation();
        }
        if (distanceTraveled > winStart && !win)
        {
            win = true;
            StageWasWon();
        }

    }


    /// <summary>
    /// The countdown is shared by StageWon and StageLost; whichever ending state runs uses it up.
    /// </summary>
    float waitForExit = 5f;
    private void StageWon()
    {
        waitForExit -= Time.deltaTime;
        if (waitForExit > 0f) return;

        InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(3f);
        state = StageStates.Resolved;
    }
    private void StageLost()
    {
        waitForExit -= Time.deltaTime;
        if (waitForExit > 0f) return;

        Sound_SoundPlayer.instance.Play("Lose");
        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(3f);
        state = StageStates.Resolved;
    }


    /// <summary>
    /// Turning the _do flags off stops HG_Values_Manager updating the meters, so they can report no
    /// further loss once the stage has ended.
    /// </summary>
    private void RemoveAllStuff()
    {
        HG_Values_Manager.instance._doStrenght = false;
        HG_Values_Manager.instance._doBreath = false;
        HG_Values_Manager.instance._doBalance = false;

        HG_HUD_Feedback.instance.strenghtState = HG_HUD_Feedback.ValueState.Exiting;
        HG_HUD_Feedback.instance.breathingState = HG_HUD_Feedback.ValueState.Exiting;
        HG_HUD_Feedback.instance.balanceState = HG_HUD_Feedback.ValueState.Exiting;

        HG_HUD_Feedback.instance.ActivateWarning_Power(false);
        HG_HUD_Feedback.instance.ActivateWarning_Balance(false);
        HG_HUD_Feedback.instance.ActivateWarning_Breathing(false);

        HG_FeedbackMaster.instance.DeactivatePopUps();
    }

    public void StageWasLost()
    {
        RemoveAllStuff();
        HG_FeedbackMaster.instance.SetLoseFeedback();
        state = StageStates.StageFailed;
    }
    private void StageWasWon()
    {
        RemoveAllStuff();
        HG_FeedbackMaster.instance.SetWinFeedback();
        state = StageStates.StageWon;
    }


}
