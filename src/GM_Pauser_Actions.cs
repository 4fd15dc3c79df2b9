/// <summary>
/// Anything that must stop and resume with the pause. It enters GM_PauseR's list while enabled.
/// </summary>
public interface GM_Pauser_Actions
{
    void Game_Paused();
    void Game_Un_Pause();
}
