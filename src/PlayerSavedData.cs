/// <summary>
/// Holds the saved progress: running totals, card and flag arrays, and one record per stage with
/// its unlock state, play flag, outcome unlocks and fail count.
/// </summary>
[System.Serializable]
public class PlayerSavedData
{
    public int points;
    public int killCount;
    public float gameTime;

    public bool[] cardsCollected;
    public PlayerSavedData_StageData[] stageData;

    public bool killedBaby;
    public bool[] otome;

    public PlayerSavedData(int amountOfStages, string[] stageNames)
    {
        points = 0;
        killCount = 0;
        gameTime = 0;
        cardsCollected = new bool[20];
        stageData = new PlayerSavedData_StageData[amountOfStages];
        for (int i = 0; i < amountOfStages; i++)
        {
            // stageNames needs at least amountOfStages entries, or this indexing throws.
            stageData[i] = new PlayerSavedData_StageData(stageNames[i]);
        }
        // Unlocks the first stage of a new save; with amountOfStages of zero, index 0 is out of
        // range.
        stageData[0].isStageUnlocked = true;

        killedBaby = false;
        otome = new bool[6];
    }
}

[System.Serializable]
public class PlayerSavedData_StageData
{
    public string stageName;

    public bool isStageUnlocked;
    public bool wasStagePlayedOnceAtleast;

    public bool inactionUnlocked;
    public bool actionUnlocked;

    public int numberOfFails;

    /// <summary>
    /// A new stage record starts locked, unplayed, with both outcomes locked and no fails.
    /// </summary>
    public PlayerSavedData_StageData(string stageName)
    {
        this.stageName = stageName;
        isStageUnlocked = false;
        wasStagePlayedOnceAtleast = false;
        inactionUnlocked = false;
        actionUnlocked = false;
        numberOfFails = 0;
    }
}
