using UnityEngine;

/// <summary>
/// Knows what part of the game is running, so input and timers can tell a stage from the menus.
/// Only the first instance survives and persists across scenes.
/// </summary>
public class GM_GameDirector : MonoBehaviour
{
    public static GM_GameDirector instance;

    public enum GameState
    {
        TitleScreen, StageSelect, Stage, Loading, Credits, LoopEternal, CardShow
    }
    public GameState gameState;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else Destroy(gameObject);
    }

    public void ChangeGameState(GameState newState)
    {
        gameState = newState;
    }
}
