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
        Find(id, board => { });
    }

    public void SetNewNumericEntry(string id, bool didSomething)
    {
        if (!SteamManager.Initialized) return;
        Find(id, board => CallResult<LeaderboardScoreUploaded_t>.Create().Set(SteamUserStats.UploadLeaderboardScore(board,
            ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, didSomething ? 1 : 0, null, 0)));
    }

    /// <summary>
    /// For the first amount stages, the percentage of players who did something; 50 where nobody
    /// decided yet. The stages are asked one after another; the callback gets them all.
    /// </summary>
    public void GetPercentages(string[] stages, int amount, Action<float[]> callback)
    {
        if (!SteamManager.Initialized) return;
        NextPercentage(stages, new float[Mathf.Min(amount, stages.Length)], 0, callback);
    }
    private void NextPercentage(string[] stages, float[] percentages, int i, Action<float[]> callback)
    {
        if (i == percentages.Length)
        {
            callback(percentages);
            return;
        }
        Download(stages[i], board => SteamUserStats.DownloadLeaderboardEntries(board,
            ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, int.MaxValue), result =>
        {
            int did = 0;
            for (int e = 0; e < result.m_cEntryCount; e++)
            {
                SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, e, out LeaderboardEntry_t entry, null, 0);
                if (entry.m_nScore == 1) did++;
            }
            percentages[i] = result.m_cEntryCount == 0 ? 50f : 100f * did / result.m_cEntryCount;
            NextPercentage(stages, percentages, i + 1, callback);
        });
    }

    /// <summary>
    /// The player's own decisions, stage by stage, up to the first stage without one.
    /// </summary>
    public void GetPlayerEntries(string[] stages, int amount, Action<int[]> callback)
    {
        if (!SteamManager.Initialized) return;
        NextPlayerEntry(stages, Mathf.Min(amount, stages.Length), new List<int>(), callback);
    }
    private void NextPlayerEntry(string[] stages, int amount, List<int> scores, Action<int[]> callback)
    {
        if (scores.Count == amount)
        {
            callback(scores.ToArray());
            return;
        }
        Download(stages[scores.Count], board => SteamUserStats.DownloadLeaderboardEntriesForUsers(board,
            new[] { SteamUser.GetSteamID() }, 1), result =>
        {
            if (result.m_cEntryCount == 0)
            {
                callback(scores.ToArray());
                return;
            }
            SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, 0, out LeaderboardEntry_t entry, null, 0);
            scores.Add(entry.m_nScore);
            NextPlayerEntry(stages, amount, scores, callback);
        });
    }

    /// <summary>
    /// Hands the stage's board to found, finding it first the first time.
    /// </summary>
    private void Find(string id, Action<SteamLeaderboard_t> found)
    {
        if (leaderboards.TryGetValue(id, out SteamLeaderboard_t board))
        {
            found(board);
            return;
        }
        CallResult<LeaderboardFindResult_t>.Create((result, failure) =>
        {
            if (!failure && result.m_bLeaderboardFound == 1) leaderboards[id] = result.m_hSteamLeaderboard;
            leaderboards.TryGetValue(id, out board);
            found(board);
        }).Set(SteamUserStats.FindOrCreateLeaderboard(id, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending,
            ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric));
    }

    private void Download(string id, Func<SteamLeaderboard_t, SteamAPICall_t> request, Action<LeaderboardScoresDownloaded_t> downloaded)
    {
        Find(id, board => CallResult<LeaderboardScoresDownloaded_t>.Create((result, failure) => downloaded(result)).Set(request(board)));
    }
}
