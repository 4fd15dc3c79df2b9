using Steamworks;
using UnityEngine;

/// <summary>
/// Finds a Steam leaderboard for a caller, uploads the player's score or time to it, and hands the
/// top entries back to the caller, formatted. Only the first instance survives and persists across
/// scenes.
/// </summary>
public class Steam_LeaderboardManager : MonoBehaviour
{
    public static Steam_LeaderboardManager instance;

    private SteamLeaderboard_t currentLeaderboard;
    private I_GetLeaderboardData currentCaller;
    private bool isTimeLeaderboard;

    private CallResult<LeaderboardFindResult_t> findResult;
    private CallResult<LeaderboardFindResult_t> dataFindResult;
    private CallResult<LeaderboardScoreUploaded_t> uploadResult;
    private CallResult<LeaderboardScoresDownloaded_t> downloadResult;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            findResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFound);
            dataFindResult = CallResult<LeaderboardFindResult_t>.Create(OnDataLeaderboardFound);
            uploadResult = CallResult<LeaderboardScoreUploaded_t>.Create(OnUploaded);
            downloadResult = CallResult<LeaderboardScoresDownloaded_t>.Create(OnDownloaded);
        }
        else Destroy(gameObject);
    }

    #region Find
    public void SetLeaderboardScore(string leaderboard, I_GetLeaderboardData caller)
    {
        Find(leaderboard, caller, false);
    }
    public void SetLeaderboardTime(string leaderboard, I_GetLeaderboardData caller)
    {
        Find(leaderboard, caller, true);
    }
    private void Find(string leaderboard, I_GetLeaderboardData caller, bool time)
    {
        if (!SteamManager.Initialized) return;
        currentCaller = caller;
        isTimeLeaderboard = time;
        findResult.Set(SteamUserStats.FindOrCreateLeaderboard(leaderboard,
            ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending,
            time ? ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeSeconds : ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric));
    }
    private void OnLeaderboardFound(LeaderboardFindResult_t result, bool failure)
    {
        if (failure || result.m_bLeaderboardFound == 0) return;
        currentLeaderboard = result.m_hSteamLeaderboard;
        if (currentCaller != null) currentCaller.LeaderboardFound();
    }
    #endregion

    #region Upload
    public void SetNewLeaderboardEntry_Score(int score)
    {
        Upload(score);
    }
    public void SetNewLeaderboardEntry_Time(int time)
    {
        Upload(time);
    }
    private void Upload(int value)
    {
        if (!SteamManager.Initialized) return;
        uploadResult.Set(SteamUserStats.UploadLeaderboardScore(currentLeaderboard,
            ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, value, null, 0));
    }
    private void OnUploaded(LeaderboardScoreUploaded_t result, bool failure)
    {
        if (failure || result.m_bSuccess == 0) return;
        if (currentCaller != null) currentCaller.UploadFinished();
    }
    #endregion

    #region Download
    /// <summary>
    /// Hands the caller exactly amount entries of the named board; places nobody holds yet stay
    /// empty.
    /// </summary>
    public void GetData(string leaderboard, int amount)
    {
        if (!SteamManager.Initialized) return;
        requestedAmount = amount;
        dataFindResult.Set(SteamUserStats.FindLeaderboard(leaderboard));
    }
    private int requestedAmount;
    private void OnDataLeaderboardFound(LeaderboardFindResult_t result, bool failure)
    {
        if (failure || result.m_bLeaderboardFound == 0) return;
        downloadResult.Set(SteamUserStats.DownloadLeaderboardEntries(result.m_hSteamLeaderboard,
            ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, requestedAmount));
    }
    private void OnDownloaded(LeaderboardScoresDownloaded_t result, bool failure)
    {
        if (failure) return;
        FormatedLeaderboardInfo[] info = new FormatedLeaderboardInfo[requestedAmount];
        for (int i = 0; i < info.Length; i++)
        {
            info[i] = new FormatedLeaderboardInfo();
            if (i >= result.m_cEntryCount) continue;
            SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, i, out LeaderboardEntry_t entry, null, 0);
            info[i].rank = entry.m_nGlobalRank.ToString();
            info[i].name = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
            info[i].raw = entry.m_nScore.ToString();
            info[i].time = isTimeLeaderboard ? FormatTime(entry.m_nScore) : info[i].raw;
        }
        if (currentCaller != null) currentCaller.GetLeaderBoardData(info);
    }
    private string FormatTime(int seconds)
    {
        return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }
    #endregion

    public string GetPlayerName()
    {
        if (!SteamManager.Initialized) return string.Empty;
        return SteamFriends.GetPersonaName();
    }
}
