/// <summary>
/// Whoever asks Steam_LeaderboardManager for a board: told when the board is found, when an upload
/// finished, and given the entries it asked for.
/// </summary>
public interface I_GetLeaderboardData
{
    void LeaderboardFound();
    void UploadFinished();
    void GetLeaderBoardData(FormatedLeaderboardInfo[] leaderboardInfo);
}
