/*
 * Writes a yes/no result to one global leaderboard. Awake publishes the singleton, Start registers
 * the board ID with the global manager, and WriteEntry forwards each boolean to that board.
 */
using UnityEngine;

public class Steam_Leaderboard_ForGlobalLeaderboardWriter : MonoBehaviour
{
    [SerializeField]
    private string leaderboardID = "001";

    public static Steam_Leaderboard_ForGlobalLeaderboardWriter instance;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        Steam_Leaderboard_GlobalDesitions_Manager.instance.SetLeaderboard(leaderboardID);
    }

    public void WriteEntry(bool didSomething)
    {
        Steam_Leaderboard_GlobalDesitions_Manager.instance.
            SetNewNumericEntry(leaderboardID, didSomething);
    }
}
