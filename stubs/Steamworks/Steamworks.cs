// Stand-in for Steamworks.NET (Steamworks): achievements kept in memory for the run.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();

        /// <summary>How many times StoreStats was called since the last reset (the host's part).</summary>
        public static int StoreCount { get; private set; }

        /// <summary>The host's part: forgets every achievement, as a fresh Steam account would have none.</summary>
        public static void ResetInMemoryStats()
        {
            achievements.Clear();
            StoreCount = 0;
        }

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
    }
}
