using UnityEngine;

/// <summary>
/// Keeps the player's save data (points, stages, kills, cards, play time) for the whole game, and
/// the VIP lever add-on's state. Only the first instance survives and persists across scenes.
/// </summary>
public class GM_PlayerData : MonoBehaviour
{
    public static GM_PlayerData instance;

    public PlayerSavedData savedData;

    [Header("VIP Lever")]
    public bool playerHasVipLever;
    public bool useVIPLever;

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
        SaveThegame();
    }
    #endregion

    #region VIP Lever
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
