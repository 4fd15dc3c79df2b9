/*
 * Runs the level loop. Start loads the save and sets up each UI piece in dependency order. Update
 * works only while the flow controller is InGame: it adds income, refreshes the money, store and
 * progress displays, autosaves on a fixed timer and checks the win goal. Saves share a buffering
 * flag, so manual saves within a short window after any save are not written again. Quitting
 * saves, restores the player's original settings and hands control back to the level flow.
 */
using System.Collections;
using Unity.Mathematics;
using UnityEngine;

public class Trolleypoly_GameManager : MonoBehaviour
{
    [SerializeField]private double neededToWin;
    [SerializeField]private double speedToCompare;

    bool totalProgressDone;
    bool speedProgressDone;

    [Space(30)]
    [SerializeField]float tickCounter;
    [Space(10)]
    [SerializeField]private float saveTime = 1f;
    private float saveBuffer = 2f;
    private float saveCounter;
    bool saveBuffering;
    void Start()
    {
        // The first autosave comes one full saveTime after start rather than on the first frame.
        saveCounter = saveTime;
        
        //load the save and use the PlayerData as the based save.
        Trolleypoly_PlayerData_Manager.instance.SaveData_LoadSaveData();
        
        //Then the UI for player constant is set up.
        Trolleypoly_Library.instance.Setup_Library_Language();
        // The library's localized text and the formatter's names are set before the store, fields
        // and money readouts are built.
        Trolleypoly_Feedback.instance.StartSetup_Language();
        Trolleypoly_StoreFiller.instance.StartSetup_ButtonData();
        Trolleypoly_FieldFiller.instance.StartSetup_SetFields();
        Trolleypoly_Feedback.instance.Feedback_MoneyUpdate();
        Trolleypoly_Feedback.instance.Feedback_PerSecondUpdate();
        Feedback_TotalProgress();
        Feedback_SpeedProgress();
        
        //stage win check
        if (Trolleypoly_PlayerData_Manager.instance.playerData.stageWonAlready)
        {
            Trolleypoly_Feedback.instance.Feedback_ShowYouWon();
        }
        
    }

    void Update()
    {
        if(InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) {return;}
       
        //updates
        Trolleypoly_PlayerData_Manager.instance.Add_Currenct_FromUpdate();
        Trolleypoly_Feedback.instance.Feedback_MoneyUpdate();
        Trolleypoly_StoreFiller.instance.Update_ButtonData();
        Feedback_TotalProgress();
        Feedback_SpeedProgress();

        //save.
        if (SaveCounter())
        {
            Trolleypoly_Feedback.instance.Feedback_SaveGame();
            Trolleypoly_PlayerData_Manager.instance.SaveData_SaveGameData();
            // Autosave starts the buffer too, so a manual save right after it waits the buffer out.
            saveBuffering = true;
            StartCoroutine(BufferSave());
        }
        SetStageAsWon();
    }

    void Feedback_TotalProgress()
    { 
        // Once the bar has reached full, it stays at full and is no longer recomputed.
        if(totalProgressDone) {return;} 

        // Example: 250 earned against a goal of 1000 puts the lamp at 0.25 before the curve is
        // applied.
        float amountOfTotalProgress = (float)(Trolleypoly_PlayerData_Manager.instance.playerData.totalMoney / neededToWin);
        amountOfTotalProgress = Mathf.Clamp01(amountOfTotalProgress);

        Trolleypoly_Feedback.instance.Feedback_FillerProgress(amountOfTotalProgress);
        
        if(amountOfTotalProgress >= 1f) {totalProgressDone = true;}
    }
    void Feedback_SpeedProgress()
    {
        if(speedProgressDone)
        {
            // Once the target rate has been reached, the cog keeps spinning at full speed even if
            // income later drops.
            Trolleypoly_Feedback.instance.Feedback_Speed(1);
            return;
        }
        
        float amountOfSpeedProgress = (float) (Trolleypoly_PlayerData_Manager.instance.playerData.moneyPerSecond / speedToCompare);
        amountOfSpeedProgress = Mathf.Clamp01(amountOfSpeedProgress);
        
        Trolleypoly_Feedback.instance.Feedback_Speed(amountOfSpeedProgress);
        
        if(amountOfSpeedProgress >= 1f) {speedProgressDone = true;}
    }

    bool SaveCounter()
    {
        saveCounter -= Time.deltaTime; 
        // Fires once each time the countdown reaches zero, then rearms to saveTime.
        if (saveCounter > 0) { return false; }
        saveCounter = saveTime;
        return true;
    }
    
    public void _ManuallySaveGame()
    {
        // The save icon plays on every press, but the data is written only when no save happened
        // in the last saveBuffer seconds.
        Trolleypoly_Feedback.instance.Feedback_SaveGame();
        if (saveBuffering) {return;}
        Trolleypoly_PlayerData_Manager.instance.SaveData_SaveGameData();
        saveBuffering = true;
        StartCoroutine(BufferSave());
    }

    IEnumerator BufferSave()
    {
        yield return new WaitForSeconds(saveBuffer);
        saveBuffering = false;
    }

    public void _QuitGameAndSave()
    {
       Trolleypoly_PlayerData_Manager.instance.SaveData_SaveGameData();
       Trolleypoly_Config.instance.ResetToOriginalValues();
       InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
    }

    public void SetStageAsWon()
    {
        //check if you previously won
        if (Trolleypoly_PlayerData_Manager.instance.playerData.stageWonAlready) { return; }
        
        if (Trolleypoly_PlayerData_Manager.instance.playerData.totalMoney >= neededToWin)
        {
            // The flag lives in player data, so the reward is granted once and later loads only
            // replay the banner from Start.
            Trolleypoly_PlayerData_Manager.instance.playerData.stageWonAlready = true;
            InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
            Trolleypoly_Feedback.instance.Feedback_ShowYouWon();
        }
    }
}
