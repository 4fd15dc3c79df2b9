using UnityEngine;

/// <summary>
/// Loads the game's scenes and holds the list of stages (inspector data), whose order is the order
/// of the stages in the save file.
/// </summary>
public class GM_SceneLoader : MonoBehaviour
{
    public static GM_SceneLoader instance;

    [SerializeField] private StageLoadInfo[] stages;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            for (int i = 0; i < stages.Length; i++) stages[i].placeInArray = i;
        }
        else Destroy(gameObject);
    }

    #region Stages
    public int GetAmountOfStages()
    {
        return stages.Length;
    }
    public string[] GetAllStagesNames()
    {
        string[] names = new string[stages.Length];
        for (int i = 0; i < stages.Length; i++) names[i] = stages[i].stageName;
        return names;
    }
    #endregion
}
