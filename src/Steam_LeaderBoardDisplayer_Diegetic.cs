/*
 * Shows leaderboard rows on in-world text meshes, one row per slot. Start registers the board with
 * the leaderboard manager and passes this object as the callback receiver. Once the board is
 * found, a request delayed by one second asks for one entry per slot, and the rows that come back
 * fill the slots.
 */
using TMPro;
using UnityEngine;

public class Steam_LeaderboardDisplayer_Diegetic : MonoBehaviour, I_GetLeaderboardData
{
    [SerializeField]
    private string leaderboardToFetch = "LB_LoopEternal";

    [Space(10), SerializeField]
    private LeaderbardDisplayerSlot_Diegetic[] displayers;

    private void Start()
    {
        Steam_LeaderboardManager.instance.SetLeaderboardTime
            (leaderboardToFetch, this);
    }

    void I_GetLeaderboardData.GetLeaderBoardData
        (FormatedLeaderboardInfo[] leaderboardInfo)
    {
        // Slot i reads row i, so the incoming array must be at least as long as the slot list.
        for (int i = 0; i < displayers.Length; i++)
        {
            displayers[i].rank.text =
                "#" + leaderboardInfo[i].rank;

            string userName = leaderboardInfo[i].name;
            // The font is chosen from the name itself before the text is assigned.
            displayers[i].name.font = 
                GM_ConfigSystem.instance.GetRightFonf_SpecificText(userName, true);
            displayers[i].name.text = userName;

            displayers[i].time.text =
                leaderboardInfo[i].time;
        }
    }

    void I_GetLeaderboardData.LeaderboardFound()
    {
        Invoke("FetchAndShowResults", 1);
    }

    void I_GetLeaderboardData.UploadFinished()
    {

    }

    private void FetchAndShowResults()
    {
        Steam_LeaderboardManager.instance.GetData
            (leaderboardToFetch, displayers.Length);
    }
}

[System.Serializable]
public class LeaderbardDisplayerSlot_Diegetic
{
    public TextMeshPro rank;
    public TextMeshPro name;
    public TextMeshPro time;
}
