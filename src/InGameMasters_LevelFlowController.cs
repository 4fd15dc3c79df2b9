/*
 * Drives a stage's flow each frame: the intro description, the fade into play, timed play, pausing
 * and finishing. Update runs GameStateMachine, which polls the description shower and the image
 * fader and advances when their fade methods return true. A mouse click can skip ahead through the
 * intro. While in InGame, frame time is added to the saved play time. Public methods pause and
 * resume, award points, and save the game before loading another scene; most of them ignore calls
 * while paused.
 */
using UnityEngine;
public class InGameMasters_LevelFlowController : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so other objects should not read it before this Start has run.
    /// </summary>
    public static InGameMasters_LevelFlowController instance;
    /// <summary>
    /// Unless set in the inspector, this starts at Description_TextFadeIN, the enum's zero value.
    /// </summary>
    public InGameStates state;
    InGameStates previusState;

    float waitATime = 0.2f;

    [Header("==FEEDBACK==")]
    [Space(20)]
    [SerializeField] InGameMaster_LeveDescriptionShower descriptionShower;
    [SerializeField] InGameMasters_ImageFader imageFader;
    [SerializeField] Trolley_MovementAnimation trolley;

    [Header("==SYSTEM==")]
    [Space(20)]
    [SerializeField] bool startOnFadeOut;

    bool nothing;

    string stageSelection = "000_StageSelection";

    public enum InGameStates
    {
        Description_TextFadeIN,
        Description_TextShowingToRead,
        Description_FadeInPrompt,
        Description_WaitingForPlayerInput,
        Description_AllFadeOut,

        InGame,

        GameFadeOut,

        Idle,
        PausedGame,
    }

    private void Start()
    {
        instance = this;
    }
    private void Update()
    {
        GameStateMachine();
    }
    void GameStateMachine()
    {
        switch (state)
        {
            case InGameStates.Description_TextFadeIN:
                if (GM_ControlManager.instance.controls_MouseClick)
                {
                    // A click during the line fade shows the full text and the prompt at once and
                    // jumps straight to waiting for the next click.
                    descriptionShower.SkipText();
                    descriptionShower.SkipPropmt();
                    state = InGameStates.Description_WaitingForPlayerInput;
                    return;
                }
                if (descriptionShower.ShowDescriptionText())
                {
                    state = InGameStates.Description_FadeInPrompt;
                }
                break;
            case InGameStates.Description_FadeInPrompt:
                if (GM_ControlManager.instance.controls_MouseClick)
                {
                    descriptionShower.SkipPropmt();
                    state = InGameStates.Description_WaitingForPlayerInput;
                    return;
                }
                if (descriptionShower.Alpha_ContinuePrompt(1f))
                {
                    state = InGameStates.Description_WaitingForPlayerInput;
                }

                break;
            case InGameStates.Description_WaitingForPlayerInput:
                if (GM_ControlManager.instance.controls_MouseClick)
                {
                    state = InGameStates.Description_AllFadeOut;
                    if (startOnFadeOut)
                    {
                        trolley.GetOrderOfStageStarted();
                    }
                    GM_PlayerData.instance.TurnOnOffGrayPointsDisplayer(true);
                }
                break;
            case InGameStates.Description_AllFadeOut:

                // Both fades are evaluated every frame before the check, so they progress
                // together; each moves alpha at 2 per second, so starting from 1 this takes 0.5
                // seconds.
                bool doneHide = descriptionShower.HideDescriptionAndPrompt(0f);
                bool doneFade = imageFader.FadeImage(0f);
                if (doneHide && doneFade)
                {
                    if (!startOnFadeOut)
                    {
                        if (trolley != null)
                            trolley.GetOrderOfStageStarted();
                    }
                    state = InGameStates.InGame;
                }
                break;
            default:
                break;
        }

        // Runs after every state that breaks out of the switch, but only counts time while in
        // InGame during a Stage.
        GetInGameTime();
    }
    void GetInGameTime()
    {

        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.Stage)
            return;
        if (state != InGameStates.InGame)
            return;



        GM_PlayerData.instance.savedData.gameTime += Time.deltaTime;
    }
    bool WaitCoutner()
    {
        waitATime -= Time.deltaTime;
        return waitATime < 0f;
    }
    #region PublicFunctions

    public void SetPause(bool pauseGame)
    {
        if (pauseGame)
        {
            // The state before pausing is kept and restored on resume; resuming does nothing once
            // the state is GameFadeOut.
            previusState = state;
            state = InGameStates.PausedGame;
        }
        else
        {
            if (state == InGameStates.GameFadeOut)
                return;

            state = previusState;
        }
    }

    public void FinishStageAndSaveGame()
    {
        if (state == InGameStates.PausedGame)
            return;
        // The stage is marked as played and the game saved before the scene load is requested; the
        // points display is then hidden and the achievement check runs.
        state = InGameStates.GameFadeOut;
        GM_PlayerData.instance.SetHasPlayerPlayedTheStageOnceBefore();

        GM_PlayerData.instance.SaveThegame();
        GM_SceneLoader.instance.LoadNewScene(stageSelection, GM_GameDirector.GameState.StageSelect);
        GM_PlayerData.instance.TurnOnOffGrayPointsDisplayer(false);
        Steam_AchivementManager.instance.GetIf_Collateral();
    }

    public void FinishStageAndSaveGameAndLoadSpecificStage(string sceneToLoad)
    {
        if (state == InGameStates.PausedGame)
            return;
        state = InGameStates.GameFadeOut;
        GM_PlayerData.instance.SetHasPlayerPlayedTheStageOnceBefore();

        GM_PlayerData.instance.SaveThegame();
        GM_SceneLoader.instance.LoadSpecificScene(sceneToLoad, GM_GameDirector.GameState.TitleScreen);
        GM_PlayerData.instance.TurnOnOffGrayPointsDisplayer(false);
        Steam_AchivementManager.instance.GetIf_Collateral();
    }

    public void FinishStageAndSaveGameAfterTime(float time)
    {
        // Invoke finds the method by name, so renaming FinishStageAndSaveGame breaks this delayed
        // call; the paused check happens when the call fires, not now.
        Invoke("FinishStageAndSaveGame", time);
    }

    public void GivePlayerPoints()
    {
        // No points are awarded while paused; this variant checks progress and then plays the win
        // sound, while the action-stage variant plays the sound first.
        if (state == InGameStates.PausedGame)
            return;
        GM_PlayerData.instance.CheckStagesProgress();
        Sound_SoundPlayer.instance.Play("Win");
    }
    public void GivePlayerPointsActionStage()
    {
        if (state == InGameStates.PausedGame)
            return;
        Sound_SoundPlayer.instance.Play("Win");
        GM_PlayerData.instance.CheckStageProgressForActionStage();
    }
    public void GivePittyPointsActionStage()
    {
        if (state == InGameStates.PausedGame)
            return;

        GM_PlayerData.instance.CheckStageProgressPitty();
    }

    #endregion
}
