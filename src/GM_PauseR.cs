using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pauses and resumes a stage, from the player's pause key or the pause menu: time stops, the stage
/// flow and the music hold, and every registered GM_Pauser_Actions is told. Only the first instance
/// survives and persists across scenes.
/// </summary>
public class GM_PauseR : MonoBehaviour
{
    public static GM_PauseR instance;

    public enum PauseState
    {
        Unpaused, Paused
    }
    public PauseState pauseState;

    [SerializeField] private KeyCode pauseKey = KeyCode.Escape;
    [SerializeField] private string pauseMenu = "Pause";

    private List<GM_Pauser_Actions> pauseActions = new List<GM_Pauser_Actions>();
    private float timeScaleBeforePause = 1f;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else Destroy(gameObject);
    }

    private void Update()
    {
        if (Input.GetKeyDown(pauseKey)) _SwitchPause();
    }

    #region Pause
    public void _SwitchPause()
    {
        if (pauseState == PauseState.Paused) _UnPause();
        else _Pause();
    }

    /// <summary>
    /// Only a stage in play can be paused.
    /// </summary>
    public void _Pause()
    {
        if (pauseState == PauseState.Paused) return;
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.Stage) return;
        if (InGameMasters_LevelFlowController.instance == null) return;

        pauseState = PauseState.Paused;
        timeScaleBeforePause = Time.timeScale;
        Time.timeScale = 0f;
        InGameMasters_LevelFlowController.instance.SetPause(true);
        GM_MusicMaster.instance.Pauser(true);
        foreach (GM_Pauser_Actions action in pauseActions.ToArray()) action.Game_Paused();
        GM_ControlManager.instance.SetNewMenu(pauseMenu);
    }

    public void _UnPause()
    {
        if (pauseState == PauseState.Unpaused) return;

        pauseState = PauseState.Unpaused;
        Time.timeScale = timeScaleBeforePause;
        if (InGameMasters_LevelFlowController.instance != null) InGameMasters_LevelFlowController.instance.SetPause(false);
        GM_MusicMaster.instance.Pauser(false);
        foreach (GM_Pauser_Actions action in pauseActions.ToArray()) action.Game_Un_Pause();
        GM_ControlManager.instance.ReturnToPreviusMenu(null);
    }

    /// <summary>
    /// Leaving the stage while paused lets time run again, without telling the stage it resumed.
    /// </summary>
    public void ResetPause()
    {
        if (pauseState == PauseState.Unpaused) return;
        pauseState = PauseState.Unpaused;
        Time.timeScale = timeScaleBeforePause;
        GM_MusicMaster.instance.Pauser(false);
    }
    #endregion

    #region Pause Actions
    public void PauseActions_EnterList(GM_Pauser_Actions action)
    {
        pauseActions.Add(action);
    }
    public void PauseActions_ExitList(GM_Pauser_Actions action)
    {
        pauseActions.Remove(action);
    }
    #endregion
}
