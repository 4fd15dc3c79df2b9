/*
 * Shows a Steam leaderboard: at start it registers itself as the callback receiver for the named
 * board and hides every row. Writing a score starts an upload; one second after the upload
 * finishes, a top-ten fetch runs with a wait indicator, and the callback fills as many rows as
 * results came back.
 */
using UnityEngine;

public class AG_LeaderboardManager : MonoBehaviour, I_GetLeaderboardData
{
    public static AG_LeaderboardManager instance;
    [SerializeField] private GameObject waitIndicator;
    [SerializeField] private AG_LeaderBoardEntry[] entriesShowers;
    private string leaderboardName = "LB_Mightier";

    private void Awake()
    {
        // The last instance to wake becomes the shared reference.
        instance = this;
    }
    private void Start()
    {
        Steam_LeaderboardManager.instance.SetLeaderboardScore(leaderboardName, this);

        for (int i = 0; i < entriesShowers.Length; i++)
        {
            entriesShowers[i].gameObject.SetActive(false);
        }
    }

    public void Leaderboard_WriteEntry(int score)
    {
        Steam_LeaderboardManager.instance.SetNewLeaderboardEntry_Score(score);
    }

    public void FetchAndShowResults()
    {
        waitIndicator.gameObject.SetActive(true);
        // Asks for ten entries; results beyond the number of entriesShowers are never shown.
        Steam_LeaderboardManager.instance.GetData(leaderboardName, 10);
    }
    void I_GetLeaderboardData.GetLeaderBoardData(FormatedLeaderboardInfo[] leaderboardInfo)
    {
        waitIndicator.gameObject.SetActive(false);

        // Rows with no matching result are hidden, so no stale entry shows.
        for (int i = 0; i < entriesShowers.Length; i++)
        {
            entriesShowers[i].gameObject.SetActive(i < leaderboardInfo.Length);
        }

        for (int i = 0; i < entriesShowers.Length && i < leaderboardInfo.Length; i++)
        {
            // Rank shows with a leading hash, so rank 3 reads #3.
            entriesShowers[i].rank.text = $"#{leaderboardInfo[i].rank}";
            string name = leaderboardInfo[i].name;

            // The font is chosen from the name's text before that text is set.
            entriesShowers[i].playersName.font = GM_ConfigSystem.instance.GetRightFonf_SpecificText(name, true);
            entriesShowers[i].playersName.text = name; 

            entriesShowers[i].score.text = leaderboardInfo[i].raw;
        }
    }
    void I_GetLeaderboardData.LeaderboardFound()
    {
        
    }
    void I_GetLeaderboardData.UploadFinished()
    {
        // Invoke finds the method by its name string, so renaming FetchAndShowResults silently
        // stops this delayed call.
        Invoke("FetchAndShowResults", 1f);   
    }
}
