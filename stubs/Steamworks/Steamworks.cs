// Stand-in for Steamworks.NET (Steamworks): achievements, leaderboards, the players' names and
// add-on ownership, kept in memory for the run. A call's result is handed over at the next
// SteamAPI.RunCallbacks, as Steam does.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();

        /// <summary>How many times StoreStats was called since the last reset (the host's part).</summary>
        public static int StoreCount { get; internal set; }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = pchName != null && achievements.TryGetValue(pchName, out bool got) && got;
            return pchName != null;
        }
        public static bool SetAchievement(string pchName)
        {
            if (pchName == null) return false;
            achievements[pchName] = true;
            return true;
        }
        public static bool ClearAchievement(string pchName)
        {
            if (pchName == null) return false;
            achievements[pchName] = false;
            return true;
        }
        public static bool StoreStats()
        {
            StoreCount++;
            return true;
        }

        #region Leaderboards
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            int i = SteamStandIn.boards.FindIndex(b => b.name == pchLeaderboardName);
            return SteamStandIn.Answer(new LeaderboardFindResult_t
            {
                m_hSteamLeaderboard = new SteamLeaderboard_t { m_SteamLeaderboard = (ulong)(i + 1) },
                m_bLeaderboardFound = (byte)(i < 0 ? 0 : 1)
            });
        }
        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            if (!SteamStandIn.boards.Exists(b => b.name == pchLeaderboardName))
            {
                SteamStandIn.boards.Add(new SteamStandIn.Board { name = pchLeaderboardName });
            }
            return FindLeaderboard(pchLeaderboardName);
        }
        private static SteamStandIn.Board Board(SteamLeaderboard_t h)
        {
            int i = (int)h.m_SteamLeaderboard - 1;
            return i >= 0 && i < SteamStandIn.boards.Count ? SteamStandIn.boards[i] : null;
        }
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            SteamStandIn.Board b = Board(hSteamLeaderboard);
            if (b == null) return SteamStandIn.Answer(new LeaderboardScoreUploaded_t { m_bSuccess = 0 });
            bool better = !b.scores.TryGetValue(SteamStandIn.user, out int old)
                || eLeaderboardUploadScoreMethod != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest
                || nScore > old;
            if (better) b.scores[SteamStandIn.user] = nScore;
            return SteamStandIn.Answer(new LeaderboardScoreUploaded_t { m_bSuccess = 1 });
        }
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            SteamStandIn.Board b = Board(hSteamLeaderboard);
            var ranked = b == null ? new List<KeyValuePair<ulong, int>>() : SteamStandIn.Ranked(b);
            var entries = new List<LeaderboardEntry_t>();
            for (int i = 0; i < ranked.Count; i++)
            {
                int rank = i + 1;
                if (rank < nRangeStart || rank > nRangeEnd) continue;
                entries.Add(new LeaderboardEntry_t { m_steamIDUser = new CSteamID(ranked[i].Key), m_nGlobalRank = rank, m_nScore = ranked[i].Value });
            }
            return Downloaded(entries);
        }
        public static SteamAPICall_t DownloadLeaderboardEntriesForUsers(SteamLeaderboard_t hSteamLeaderboard, CSteamID[] prgUsers, int cUsers)
        {
            SteamStandIn.Board b = Board(hSteamLeaderboard);
            var ranked = b == null ? new List<KeyValuePair<ulong, int>>() : SteamStandIn.Ranked(b);
            var entries = new List<LeaderboardEntry_t>();
            for (int i = 0; i < ranked.Count; i++)
            {
                if (System.Array.Exists(prgUsers, u => u.m_SteamID == ranked[i].Key))
                    entries.Add(new LeaderboardEntry_t { m_steamIDUser = new CSteamID(ranked[i].Key), m_nGlobalRank = i + 1, m_nScore = ranked[i].Value });
            }
            return Downloaded(entries);
        }
        private static SteamAPICall_t Downloaded(List<LeaderboardEntry_t> entries)
        {
            SteamStandIn.downloads.Add(entries);
            return SteamStandIn.Answer(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_SteamLeaderboardEntries = (ulong)SteamStandIn.downloads.Count },
                m_cEntryCount = entries.Count
            });
        }
        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            int d = (int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1;
            bool ok = d >= 0 && d < SteamStandIn.downloads.Count && index >= 0 && index < SteamStandIn.downloads[d].Count;
            pLeaderboardEntry = ok ? SteamStandIn.downloads[d][index] : default(LeaderboardEntry_t);
            return ok;
        }
        #endregion
    }
}

namespace Steamworks
{
    public struct SteamAPICall_t { public ulong m_SteamAPICall; }
    public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }
    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }
    public struct CSteamID { public ulong m_SteamID; public CSteamID(ulong id) { m_SteamID = id; } }
    public struct AppId_t { public uint m_AppId; public AppId_t(uint id) { m_AppId = id; } }

    // Every board the game makes is sorted from the highest score down, and read globally.
    public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodDescending = 2 }
    public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNumeric = 1, k_ELeaderboardDisplayTypeTimeSeconds }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1, k_ELeaderboardUploadScoreMethodForceUpdate }
    public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal }

    public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
    public struct LeaderboardScoreUploaded_t { public byte m_bSuccess; }
    public struct LeaderboardScoresDownloaded_t { public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
    public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank; public int m_nScore; }

    /// <summary>
    /// A call's result, handed over at the next SteamAPI.RunCallbacks. One CallResult waits for one
    /// call: a new Set replaces the call it waited for.
    /// </summary>
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        private APIDispatchDelegate func;
        private CallResult(APIDispatchDelegate func) { this.func = func; }
        public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) this.func = func;
            SteamStandIn.waiting[this] = () =>
            {
                object result = SteamStandIn.TakeResult(hAPICall);
                this.func?.Invoke(result is T t ? t : default(T), !(result is T));
            };
        }
    }

    public static class SteamAPI
    {
        /// <summary>Hands over the results of the calls made before it; those made meanwhile wait for the next.</summary>
        public static void RunCallbacks()
        {
            List<Action> ready = new List<Action>(SteamStandIn.waiting.Values);
            SteamStandIn.waiting.Clear();
            foreach (Action handOver in ready) handOver();
        }
    }

    /// <summary>
    /// The host's part of the Steam stand-in: the signed-in player, the players known to it, the
    /// leaderboards and the call results waiting to be handed over. Nothing is owned: only a test's
    /// own call may set an add-on as owned.
    /// </summary>
    public static class SteamStandIn
    {
        internal class Board
        {
            public string name;
            public Dictionary<ulong, int> scores = new Dictionary<ulong, int>();
        }
        internal static readonly List<Board> boards = new List<Board>();
        internal static readonly Dictionary<ulong, string> players = new Dictionary<ulong, string>();
        internal static readonly HashSet<uint> ownedApps = new HashSet<uint>();
        internal static readonly List<List<LeaderboardEntry_t>> downloads = new List<List<LeaderboardEntry_t>>();
        private static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
        internal static readonly Dictionary<object, Action> waiting = new Dictionary<object, Action>();
        private static ulong nextCall = 1;
        internal static ulong user;

        public static void Reset()
        {
            boards.Clear();
            players.Clear();
            ownedApps.Clear();
            downloads.Clear();
            results.Clear();
            waiting.Clear();
            SignIn(76561190000000001UL, "Player");
            SteamUserStats.achievements.Clear();
            SteamUserStats.StoreCount = 0;
        }
        /// <summary>Who is signed in; their scores are the ones uploaded.</summary>
        public static void SignIn(ulong steamId, string personaName)
        {
            user = steamId;
            players[steamId] = personaName;
        }
        public static void SetAppOwned(uint appId, bool owned)
        {
            if (owned) ownedApps.Add(appId); else ownedApps.Remove(appId);
        }

        internal static SteamAPICall_t Answer(object result)
        {
            ulong id = nextCall++;
            results[id] = result;
            return new SteamAPICall_t { m_SteamAPICall = id };
        }
        internal static object TakeResult(SteamAPICall_t call)
        {
            results.TryGetValue(call.m_SteamAPICall, out object r);
            results.Remove(call.m_SteamAPICall);
            return r;
        }
        internal static List<KeyValuePair<ulong, int>> Ranked(Board b)
        {
            var list = new List<KeyValuePair<ulong, int>>(b.scores);
            list.Sort((x, y) => y.Value.CompareTo(x.Value));
            return list;
        }

        static SteamStandIn() { Reset(); }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return SteamStandIn.players[SteamStandIn.user]; }
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return SteamStandIn.players.TryGetValue(steamIDFriend.m_SteamID, out string n) ? n : "[unknown]";
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() { return new CSteamID(SteamStandIn.user); }
    }

    public static class SteamApps
    {
        public static bool BIsDlcInstalled(AppId_t appID) { return SteamStandIn.ownedApps.Contains(appID.m_AppId); }
    }
}
