using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// One Steam leaderboard per stage keeps each player's decision there (1 did something, 0 did
/// not). From them come the share of players who did something and the player's own decisions.
/// Only the first instance survives and persists across scenes.
/// </summary>
public class Steam_Leaderboard_GlobalDesitions_Manager : MonoBehaviour
{
    public static Steam_Leaderboard_GlobalDesitions_Manager instance;

    private Dictionary<string, SteamLeaderboard_t> leaderboards = new Dictionary<string, SteamLeaderboard_t>();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else Destroy(gameObject);
    }

    public void SetLeaderboard(string id)
    {
        Find(id);
    }

    public void SetNewNumericEntry(string id, bool didSomething)
    {
        if (!SteamManager.Initialized) return;
        SteamUserStats.UploadLeaderboardScore(Find(id),
            ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, didSomething ? 1 : 0, null, 0);
    }

    /// <summary>
    /// For the first amount stages, the percentage of players who did something; 50 where nobody
    /// decided yet.
    /// </summary>
    public void GetPercentages(string[] stages, int amount, Action<float[]> callback)
    {
        if (!SteamManager.Initialized) return;
        float[] percentages = new float[Mathf.Min(amount, stages.Length)];
        for (int i = 0; i < percentages.Length; i++)
        {
            int did = 0;
            LeaderboardScoresDownloaded_t result = Download(SteamUserStats.DownloadLeaderboardEntries(Find(stages[i]),
                ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, int.MaxValue));
            for (int e = 0; e < result.m_cEntryCount; e++)
            {
                SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, e, out LeaderboardEntry_t entry, null, 0);
                if (entry.m_nScore == 1) did++;
            }
            percentages[i] = result.m_cEntryCount == 0 ? 50f : 100f * did / result.m_cEntryCount;
        }
        callback(percentages);
    }

    /// <summary>
    /// The player's own decisions, stage by stage, up to the first stage without one.
    /// </summary>
    public void GetPlayerEntries(string[] stages, int amount, Action<int[]> callback)
    {
        if (!SteamManager.Initialized) return;
        List<int> scores = new List<int>();
        for (int i = 0; i < Mathf.Min(amount, stages.Length); i++)
        {
            LeaderboardScoresDownloaded_t result = Download(SteamUserStats.DownloadLeaderboardEntriesForUsers(Find(stages[i]),
                new[] { SteamUser.GetSteamID() }, 1));
            if (result.m_cEntryCount == 0) break;
            SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, 0, out LeaderboardEntry_t entry, null, 0);
            scores.Add(entry.m_nScore);
        }
        callback(scores.ToArray());
    }

    private SteamLeaderboard_t Find(string id)
    {
        if (leaderboards.TryGetValue(id, out SteamLeaderboard_t found)) return found;
        CallResult<LeaderboardFindResult_t>.Create((result, failure) =>
        {
            if (!failure && result.m_bLeaderboardFound == 1) leaderboards[id] = result.m_hSteamLeaderboard;
        }).Set(SteamUserStats.FindOrCreateLeaderboard(id, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending,
            ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric));
        leaderboards.TryGetValue(id, out found);
        return found;
    }

    private LeaderboardScoresDownloaded_t Download(SteamAPICall_t call)
    {
        LeaderboardScoresDownloaded_t downloaded = default(LeaderboardScoresDownloaded_t);
        CallResult<LeaderboardScoresDownloaded_t>.Create((result, failure) => downloaded = result).Set(call);
        return downloaded;
    }
}
