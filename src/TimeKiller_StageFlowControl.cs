/*
 * Coordinates one stage as a singleton. The trolley manager calls back to start the phone and the
 * countdown, Update counts the stage time down, and reaching zero runs the win path. The lose path
 * is started from outside in two steps. Win and lose each hand off to the phone starter, trolley
 * manager, player and level flow controller, and delayed steps use Invoke.
 */
using UnityEngine;

public class TimeKiller_StageFlowControl : MonoBehaviour
{
    public static TimeKiller_StageFlowControl instance;
    
    [SerializeField] private TimeKiller_TrolleyManager trolleyManager;

    [Space(20)]
    [SerializeField] public float stageDurationTime = 180;
    
    [SerializeField] private TimeKiller_PhoneStarter phoneStarter;
    [SerializeField] public TimeKiller_PhoneFeedbacks feedbacks;

    [SerializeField] private TimeKiller_Player player;
    [SerializeField] private TimeKiler_Extra[] extras;

    [SerializeField] private UnityEngine.UI.GraphicRaycaster theRaycaster;
    

    #region UNITY METHODS

    private void Awake()
    {
        // Set in Awake so that other scripts can use the instance from their Start or later.
        instance = this;
    }
    
    private void Start()
    {
        GM_ControlManager.instance.SetSelfAsRaycaster(theRaycaster);
    }
    
    private void Update()
    {
        if (doCountDown == false) return;

        // stageDurationTime is spent as remaining time, so its inspector value is the stage length
        // in seconds.
        stageDurationTime -= Time.deltaTime;
        // WINLOSE_SetStageAsWon clears doCountDown, so it runs only once.
        if (stageDurationTime <= 0) WINLOSE_SetStageAsWon();
    }
    
    #endregion

    
    #region PHONE START METHODS
    private bool doCountDown;
    public void GiveGreenLightAndStartTheLevel()
    {
        phoneStarter.StartPhoneSystems();
        doCountDown = true;
    }
    #endregion

    
    #region TROLLEY METHODS

    public void StopTrolleyAndStartLevel()
    {
        trolleyManager.Trolley_StopTrolleyToStartTheStage();
    }
    
    /// <summary>
    /// Called by the trolley manager once the braking trolley stops. The level ends 6 s later.
    /// </summary>
    public void SetStageAsWon_AndSendPeopleToEnterTrolley()
    {
        foreach (var extra in extras)
        {
            extra.DoWalk();
        }
        
        player.Player_TriggerWalkToTrolley();
        Invoke(nameof(FinishLevel), 6);
    }
    
    public void MakePeopleReactToSuicide()
    {
        foreach (var extra in extras)
        {
            extra.DoReaction();
        }
    }

    #endregion

    #region STOP AND STATE METHODS

    /// <summary>
    /// First lose step. It freezes the countdown so the win cannot fire, then runs the phone's
    /// first stop. WINLOSE_SetStageAsLost is the second step.
    /// </summary>
    public void StopStageSystems()
    {
        doCountDown = false;
        phoneStarter.StopPhoneLose_FirstStop();
    }
    
    public void WINLOSE_SetStageAsLost()
    {
        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
        
        phoneStarter.StopPhoneLose_SecondStop();
        trolleyManager.Trolley_RestoreMovementSoPlayerJumpsInFrontOfIT();
        player.Player_Trigger_TantrumAndJump();

        // The lose sound plays 3.5 s after the tantrum and jump start.
        Invoke(nameof(PlayLoseSound), 3.5f);
    }

    private void WINLOSE_SetStageAsWon()
    {
        doCountDown = false;
        
        feedbacks.ShowTrolleyNotification();
        feedbacks.ShakeCellphone(20, 20);
        phoneStarter.StopPhoneWin();
        
        trolleyManager.Trolley_MakeTrolleyBreakTOPickUpPassengers();
        
       InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
    }
    
    #endregion
    
    #region MISC

    private void PlayLoseSound()
    {
        Sound_SoundPlayer.instance.Play("Lose");
    }
    private void FinishLevel()
    {
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
    }
    
    #endregion
}
