/*
 * Drives a wave-based stage: the trolley rides to a decision point, pauses for the player, then
 * runs on to the end of the track. Trigger volumes call TrolleyControl_JumpToDesitionPart and
 * TrolleyControl_EndOfTrack. During the decision, Update counts waitTime down and resumes the
 * trolley when it runs out. Each end of track releases the grabbed human, moves to the next wave,
 * resets the camera, trolley and wetness, and shows that wave's objects and text, until the last
 * wave finishes the stage.
 */
using UnityEngine;

using TMPro;

public class Wet_StageManager : MonoBehaviour {
    public static Wet_StageManager instance;
    //********************************* *********************************
    [SerializeField] public StageStates state;  
    //********************************* *********************************//********************************* *********************************
    [HeaderAttribute("Camera")][Space(10)]
    [SerializeField] private Transform cameraJudgePosition;
    [SerializeField] private Transform cameraResetPosition;

    [HeaderAttribute("Trolley")][Space(10)]
    [SerializeField] private Trolley_MovementAnimation trolley;
    [SerializeField] private float continueDrivingPosition;
    [SerializeField] private float resetPosition;

    [HeaderAttribute("Wait Time")][Space(10)]
    [SerializeField] private float waitTime;
    /// <summary>
    /// Loaded with waitTime when the decision starts; at zero the trolley moves on by itself.
    /// </summary>
    private float waitCounter;

    [HeaderAttribute("DilemaShower")][Space(10)]
    [SerializeField] TextMeshPro text;

    [HeaderAttribute("Waves")][Space(10)]
    [SerializeField] Wet_StageWaves[] waves;
    /// <summary>
    /// Both indices start at 0, so the first SetNewWave switches wave 0 off and then straight back
    /// on.
    /// </summary>
    int waveIndexCurrent, waveIndexPrevius;

    [Space(20)][HeaderAttribute("Philomon")]
    [SerializeField] GameObject philomonCardContainer;

    [SerializeField][Space(20)] Wet_Achievements achievements;

    //********************************* *********************************//
    private void Awake() {
        instance = this;
    }
    /// <summary>
    /// Wave texts must be filled before SetNewWave, which reads waveText of the first wave.
    /// </summary>
    private void Start() {
        //dilem Text
        text.text = string.Empty;
        text.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);

        //Langauge
        for (int i = 0; i < waves.Length; i++) { waves[i].waveText = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(waves[i].descriptionText); }

        
        //Change to first Wave
        SetNewWave();
    }
    private void Update() {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) { return; }
        //********************************* *********************************
        switch (state) {
            case StageStates.WaitingForStateStart: state = StageStates.TrolleyTraveling; break;
            //*** *** *** *** ***            

            case StageStates.PlayerDesition:
                waitCounter -= Time.deltaTime;
                // Stays in the decision state until the countdown runs out.
                if (waitCounter > 0) { break; }
                TrolleyControl_ResumeMovement();
                state = StageStates.TrolleyRunningOver;
                break;

            //*** *** *** *** ***               
        }
    }

    //********************************* *********************************//
    //********************************* ********************************* 

    //COMMIN' AT 'CHA!
    public void TrolleyControl_JumpToDesitionPart() {
        trolley.PauseResume_PauseMovement();
        CameraFollow.instance.JumpToJudgePosition(cameraJudgePosition);
        // Restarts the countdown on each arrival at the decision point.
        waitCounter = waitTime;

        state = StageStates.PlayerDesition;
    }
    public void TrolleyControl_ResumeMovement() {
        // A second call, from the player or the timeout, cannot restart the trolley from
        // continueDrivingPosition once it is already running over.
        if (state == StageStates.TrolleyRunningOver) { return; }
        trolley.PauseResume_ResumeMovement(continueDrivingPosition);

        state = StageStates.TrolleyRunningOver;
    }
    public void TrolleyControl_EndOfTrack() {
        Wet_HumanGrabber.instance.ReleaseHuman();

        waveIndexPrevius = waveIndexCurrent;
        waveIndexCurrent++;

        // With 4 waves this shows the card container once the index reaches 3, the last wave, and
        // keeps it on at the finish.
        if (waveIndexCurrent > waves.Length - 2) { philomonCardContainer.SetActive(true);}

        //FINISH STAGE    
        if (waveIndexCurrent > waves.Length - 1) {
            InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
            InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(3);
            achievements.CheckForAchivement();
            state = StageStates.StageEnded;            
            return;
        }


        // Snaps the camera to the reset pose first, then hands it back to train following.
        CameraFollow.instance.JumpStraightToPositionWithNoMovement(cameraResetPosition);
        CameraFollow.instance.JumpToFollowTrainAgain();  
        trolley.PauseResume_ResumeMovement(resetPosition);
        Wet_CanvasManager.instance.ResetStageWetness();

        SetNewWave();

        state = StageStates.TrolleyTraveling;
    }

    //Waves
    private void SetNewWave() {
        //Set Wave
        if (waveIndexPrevius > -1) {
            // Hides the previous wave's two sides before showing the current ones.
            waves[waveIndexPrevius].leftOne.SetActive(false);
            waves[waveIndexPrevius].rightOne.SetActive(false);
        }
        waves[waveIndexCurrent].leftOne.SetActive(true);
        waves[waveIndexCurrent].rightOne.SetActive(true);

        //Set Description
        text.text = "";
        // Joins the description lines with newlines, without a trailing one.
        for (int i = 0; i < waves[waveIndexCurrent].waveText.Length; i++) {
            text.text += waves[waveIndexCurrent].waveText[i];

            //add new line again
            if (i < waves[waveIndexCurrent].waveText.Length - 1) { text.text += "\n"; }
        }
    }

    //NR *** *** *** ***
    public enum StageStates {WaitingForStateStart, TrolleyTraveling, PlayerDesition, TrolleyRunningOver, StageEnded, QuotaMoment, QuotaSuccess}
}

/// <summary>
/// waveText is hidden in the Inspector and filled at startup from descriptionText through the
/// language feeder.
/// </summary>
[System.Serializable]
public class Wet_StageWaves {
    public GameObject leftOne;
    public GameObject rightOne;

    [Space(10)]
    public TextAsset descriptionText;
    /// <summary>
    /// Each entry becomes one line of the dilemma text.
    /// </summary>
    [HideInInspector] public string[] waveText;
}
