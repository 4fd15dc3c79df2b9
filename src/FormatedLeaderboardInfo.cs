/*
 * Holds one leaderboard row as display strings, each starting empty rather than null.
 */
using UnityEngine;

public class FormatedLeaderboardInfo
{
    public string rank;
    public string name;
    public string time;
    public string raw;

    public FormatedLeaderboardInfo()
    {
        rank = "";
        name = "";
        time = "";
        raw = "";
    }
}
