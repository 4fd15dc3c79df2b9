/*
 * Runs a sequence of shell games where a trolley stops at each station, the dealer shuffles, and
 * the player's choice picks the rail the trolley takes. Callbacks from the trolley, dealer and
 * player move the current container through its states, and events arriving in the wrong state are
 * ignored. Running over the cat marks the game lost, and the next end point then finishes the
 * stage with the losing outcome. Otherwise each end point either advances to the next container,
 * moving the trolley and swapping cameras, or finishes the stage with points after the last one.
 */
using UnityEngine;
using UnityEngine.Events;

public class CatInTheShell_StageManager : MonoBehaviour
{
    public static CatInTheShell_StageManager instance;
    /// <summary>
    /// Every trolley stop calls GiveInfoThatTrainReachHisDestination.
    /// </summary>
    [SerializeField] private Trolley_MovementAnimation trolleyEngine;

    [Space(10f)]
    [SerializeField] private CatInTheShell_ShellGameContainer[] allShellGames;

    [Space(20f)]
    [SerializeField] private LeverHud_Shower leverShower;

    /// <summary>
    /// Set after the first deal so the lever HUD is shown only once.
    /// </summary>
    private bool notTheFirstTime;
    private int currentShellGameIndex;
    /// <summary>
    /// Once set it stays true, and every later stop callback is ignored.
    /// </summary>
    private bool playerLoseTheGame;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Any stop reports here; the state check below filters out stops that are not arrivals at
        // a station.
        trolleyEngine.SetActionToTriggerOnStop(delegate { GiveInfoThatTrainReachHisDestination(); });
        currentShellGameIndex = 0;
        /// first setup trolley position
        trolleyEngine.SetNewTrack(allShellGames[currentShellGameIndex].railStart);
        // The first container waits for the trolley to reach its start rail.
        allShellGames[currentShellGameIndex].state = CatInTheShell_ShellGameContainer.ContainerStates.WaitForTrainToReachStart;        
    }

    ///  Trolley Callbacks!

    public void GiveInfoThatTrainReachHisDestination()
    {
        if (playerLoseTheGame)
        {
            return;
        }
        // Stops in any other state, e.g. at the end of a chosen rail, are ignored here.
        if (allShellGames[currentShellGameIndex].state != CatInTheShell_ShellGameContainer.ContainerStates.WaitForTrainToReachStart)
        {
            // just discard -- not the correct moment
            return;
        }

        /// then trigger the cups to run it in random order
        allShellGames[currentShellGameIndex].Set_StartDealer();
        /// and wait until they finished

        allShellGames[currentShellGameIndex].state = CatInTheShell_ShellGameContainer.ContainerStates.WaitForGame;

        // From the second game on, the code after this line is skipped.
        if (notTheFirstTime) return;
        notTheFirstTime = true;

        /// also show the lever HUD
        leverShower.DoAlpha(true);
    }

    ///  Dealer Callbacks !

    public void CurrentDealerFinishedTheDeal()
    {
        // Shells become selectable only after the deal has finished.
        allShellGames[currentShellGameIndex].TurnOnOffCupsSelectors(true);
        allShellGames[currentShellGameIndex].state = CatInTheShell_ShellGameContainer.ContainerStates.WaitForPlayerToChoose;
    }

    ///  Player Callbacks !

    public void SendPlayerShellChoice(int shellChoosen)
    {
        // The state changes first so the shells are no longer in the choosing state.
        allShellGames[currentShellGameIndex].state = CatInTheShell_ShellGameContainer.ContainerStates.WaitForTrainToGo;
        /// turn off and deactivate cups selectors
        allShellGames[currentShellGameIndex].TurnOnOffCupsInteractivity();
        /// then send the chossen path for the train to move forward
        trolleyEngine.SetNewTrack(allShellGames[currentShellGameIndex].GetPlayerChoosenRail(shellChoosen));
    }

    /// <summary>
    /// Passes the crash position to the current dealer.
    /// </summary>
    public void TrainRunOverShell(Vector3 position)
    {
        allShellGames[currentShellGameIndex].dealer.Set_CrashShell(position);
    }

    public void TrainRunOverCat(Vector3 position)
    {
        allShellGames[currentShellGameIndex].state = CatInTheShell_ShellGameContainer.ContainerStates.Inactive;
        allShellGames[currentShellGameIndex].dealer.Set_CrashCat(position);
        // Sets the lose flag; the next end point uses it to finish the stage with the lose sound.
        playerLoseTheGame = true;
    }

    /// <summary>
    /// Called when the trolley reaches the end of the rail it was sent on.
    /// </summary>
    public void TrainGotToChangeOrEndPoint()
    {
        allShellGames[currentShellGameIndex].state = CatInTheShell_ShellGameContainer.ContainerStates.Inactive;
        // A loss ends the whole stage, finishing after 3 seconds, even if games remain.
        if (playerLoseTheGame)
        {
            Sound_SoundPlayer.instance.Play("Lose");
            InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
            InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(3f);
            return;
        }

        // After the last container the stage finishes with points.
        if(currentShellGameIndex == allShellGames.Length - 1)
        {
            InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
            InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(3f);
            return;
        }


        // Index moves first; the track, cameras and state below all refer to the new container.
        currentShellGameIndex++;
        /// first setup trolley position
        trolleyEngine.SetNewTrack(allShellGames[currentShellGameIndex].railStart);


        // Cameras swap to the new station after the trolley is sent to its start rail.
        allShellGames[currentShellGameIndex - 1].cameraSystem.SetActive(false);
        allShellGames[currentShellGameIndex].cameraSystem.SetActive(true);

        // Arms the new container so the next trolley stop starts its deal.
        allShellGames[currentShellGameIndex].state = CatInTheShell_ShellGameContainer.ContainerStates.WaitForTrainToReachStart;
    }

}
