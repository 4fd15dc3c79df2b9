using UnityEngine;

/// <summary>
/// Keeps the player's save data (points, stages, kills, cards, play time) for the whole game, works
/// out the progress a finished stage gives, and holds the VIP lever add-on's state. Only the first
/// instance survives and persists across scenes.
/// </summary>
public class GM_PlayerData : MonoBehaviour
{
    public static GM_PlayerData instance;

    public PlayerSavedData savedData;

    /// <summary>
    /// The stage a finished stage has just unlocked, for the stage selection to grow it in.
    /// </summary>
    [HideInInspector] public int stagesJustUnlocked = -80085;

    [Header("VIP Lever")]
    public bool playerHasVipLever;
    public bool useVIPLever;
    private uint vipLeverAppID = 3550600;

    [Space(10)]
    [SerializeField] private PlayerData_GrayPointsManager grayPoints;
    /// <summary>
    /// Fails in an action stage after which the pity progress is given.
    /// </summary>
    [SerializeField] private int failsForPitty = 3;

    private int currentStage = -1;
    private bool playerDidSomething;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            // Needs GM_SceneLoader already awake: a new save is sized from its stage list.
            savedData = GM_SaveSystem.LoadSaveFile();
        }
        else Destroy(gameObject);
    }

    private void Start()
    {
        if (grayPoints != null) grayPoints.SetPointsAtStart(savedData.points);
    }

    #region Save
    public void SaveThegame()
    {
        GM_SaveSystem.SaveSaveFile(savedData);
    }

    /// <summary>
    /// Starts over: a fresh save replaces the old one, on disk too.
    /// </summary>
    public void DeleteTheGame()
    {
        savedData = new PlayerSavedData(GM_SceneLoader.instance.GetAmountOfStages(), GM_SceneLoader.instance.GetAllStagesNames());
        stagesJustUnlocked = -80085;
        SaveThegame();
        if (grayPoints != null) grayPoints.SetPointsAtStart(savedData.points);
    }
    #endregion

    #region Stage Progress
    /// <summary>
    /// Set by the scene loader when a stage loads; a stage starts with nothing done.
    /// </summary>
    public void SetStageBeingPlayed(int stage)
    {
        currentStage = stage;
        playerDidSomething = false;
    }
    public void SetHasPlayerDidSomething()
    {
        playerDidSomething = true;
    }

    /// <summary>
    /// A lever stage ends: pulling the lever gives the action outcome, leaving it the inaction one.
    /// </summary>
    public void CheckStagesProgress()
    {
        GiveOutcome(playerDidSomething);
    }
    /// <summary>
    /// An action stage was won, whatever the player did.
    /// </summary>
    public void CheckStageProgressForActionStage()
    {
        GiveOutcome(true);
    }
    /// <summary>
    /// An action stage was failed; enough fails give the inaction outcome out of pity.
    /// </summary>
    public void CheckStageProgressPitty()
    {
        if (currentStage < 0) return;
        savedData.stageData[currentStage].numberOfFails++;
        if (savedData.stageData[currentStage].numberOfFails >= failsForPitty) JustGiveThePittyProgress();
    }
    public void JustGiveThePittyProgress()
    {
        GiveOutcome(false);
    }

    private void GiveOutcome(bool action)
    {
        if (currentStage < 0) return;
        PlayerSavedData_StageData stage = savedData.stageData[currentStage];
        StageLoadInfo info = GM_SceneLoader.instance.GetStageInfo(currentStage);
        bool isNew = action ? !stage.actionUnlocked : !stage.inactionUnlocked;
        if (action) stage.actionUnlocked = true;
        else stage.inactionUnlocked = true;
        UnlockStage(action ? info.action_Unlocks : info.inaction_Unlocks);

        if (!isNew) return;
        int before = savedData.points;
        savedData.points++;
        if (grayPoints != null) grayPoints.GivePoints(before, savedData.points);
    }

    private void UnlockStage(string stageName)
    {
        int stage = System.Array.FindIndex(savedData.stageData, s => s.stageName == stageName);
        if (stage < 0 || savedData.stageData[stage].isStageUnlocked) return;
        savedData.stageData[stage].isStageUnlocked = true;
        stagesJustUnlocked = stage;
    }

    public void SetHasPlayerPlayedTheStageOnceBefore()
    {
        if (currentStage < 0) return;
        savedData.stageData[currentStage].wasStagePlayedOnceAtleast = true;
    }
    public bool GetIfPlayerPlayedThisStageBefore()
    {
        return currentStage >= 0 && savedData.stageData[currentStage].wasStagePlayedOnceAtleast;
    }
    public bool GetIfStageIsUnlocked(int stage)
    {
        return savedData.stageData[stage].isStageUnlocked;
    }
    public bool GetIfStageWasPlayed(int stage)
    {
        return savedData.stageData[stage].wasStagePlayedOnceAtleast;
    }
    public int GetHowManyStagesHasBeaten()
    {
        int beaten = 0;
        foreach (PlayerSavedData_StageData stage in savedData.stageData)
        {
            if (stage.actionUnlocked || stage.inactionUnlocked) beaten++;
        }
        return beaten;
    }
    /// <summary>
    /// The game is beaten once its last stage has an outcome.
    /// </summary>
    public bool GetIfGameWasBeaten()
    {
        PlayerSavedData_StageData last = savedData.stageData[savedData.stageData.Length - 1];
        return last.actionUnlocked || last.inactionUnlocked;
    }
    #endregion

    #region Kills and Cards
    public void AddToKillCount()
    {
        savedData.killCount++;
    }
    public void AddKillbaby()
    {
        savedData.killedBaby = true;
    }
    /// <summary>
    /// Cards are numbered from 1, as the gallery shows them.
    /// </summary>
    public bool GetIfCardIsUnlocked(int card)
    {
        return savedData.cardsCollected[card - 1];
    }
    public void SetCardAsUnlocked(int card)
    {
        savedData.cardsCollected[card - 1] = true;
        Steam_AchivementManager.instance.GetIf_Epistemology();
    }
    public void SetCardAndSave(int card)
    {
        SetCardAsUnlocked(card);
        SaveThegame();
    }
    public bool GetIfPlayerHaveAnyCard()
    {
        return System.Array.Exists(savedData.cardsCollected, card => card);
    }
    #endregion

    #region Stats
    public string Stats_GetGameTime()
    {
        System.TimeSpan time = System.TimeSpan.FromSeconds(savedData.gameTime);
        return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }
    public string Stats_GetCasuaties()
    {
        return savedData.killCount.ToString();
    }
    public string Stats_GetBeatenStages()
    {
        return GetHowManyStagesHasBeaten() + "/" + savedData.stageData.Length;
    }
    public string Stats_GetCardsCollected()
    {
        return System.Array.FindAll(savedData.cardsCollected, card => card).Length + "/" + savedData.cardsCollected.Length;
    }
    public bool States_GetIfKilledDaBaby()
    {
        return savedData.killedBaby;
    }
    public void TurnOnOffGrayPointsDisplayer(bool on)
    {
        if (grayPoints != null) grayPoints.ShowHide(on);
    }
    #endregion

    #region VIP Lever
    /// <summary>
    /// Asks Steam whether the player owns the VIP lever add-on.
    /// </summary>
    public bool CheckForVipLeverDLC()
    {
        playerHasVipLever = SteamManager.Initialized && Steamworks.SteamApps.BIsDlcInstalled(new Steamworks.AppId_t(vipLeverAppID));
        return playerHasVipLever;
    }
    /// <summary>
    /// The settings' row for the lever choice: 0 for the normal lever, 1 for the VIP one.
    /// </summary>
    public int GetUseVIPLeverState()
    {
        return useVIPLever ? 1 : 0;
    }
    public void SetUseVIpLever()
    {
        useVIPLever = !useVIPLever;
    }
    #endregion
}
