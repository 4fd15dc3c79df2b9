/*
 * Holds the scene-wide access point to the game's parts and ends the stage. Awake publishes this
 * object as instance. Update waits until the level is in play, then moves the pet from OnLoad to
 * Idle.
 */
using UnityEngine;

public class Petlover_Manager : MonoBehaviour
{
    public static Petlover_Manager instance;

    public Petlover_StatesManager states;
    public Petlover_StatsAndOptions optionsAndStats;
    public Petlove_LevelUpdater levelUpdater;
    public Sound_SoundPlayer soundPlayer;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            return;
        }

        // Once the state leaves OnLoad this returns early, so the start sound plays a single time.
        if (states.gameState != Petlover_StatesManager.TamaGameStates.OnLoad) 
        {
            return;
        }

        soundPlayer.Play("Start");
        states.gameState = Petlover_StatesManager.TamaGameStates.Idle;
    }

    public void WinTheGame() 
    {
        states.gameState = Petlover_StatesManager.TamaGameStates.StageEnded;
        InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();

        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(5);
    }

    /// <summary>
    /// Does not change gameState; the caller sets StageEnded before calling.
    /// </summary>
    public void LoseTheGame()
    {
        Invoke("PlayLoseSound",3.5f);

        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();

        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(5);
    }

    private void PlayLoseSound() 
    {
        Sound_SoundPlayer.instance.Play("Lose");
    }
}
