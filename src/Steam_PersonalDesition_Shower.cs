/*
 * Fetches the player's yes/no entries for twenty stage boards and reveals one pack per result.
 * Start hides every pack, then requests the entries. The callback hides the loading object, then
 * shows and fills the packs in order, treating a score of 1 as yes and any other score as no.
 */
using System;
using UnityEngine;

public class Steam_PersonalDesition_Shower : MonoBehaviour
{
    private string[] stages = new string[]{
        "001", "002", "003", "004", "005", "006", "007", "008",
        "009", "010", "011", "012", "013", "014", "015", "016",
        "017", "018", "019", "020"
    };

    [SerializeField]
    private GameObject loading;

    [SerializeField]
    private Steam_PersonalDesition_Pack[] allShowers;

    private void Start()
    {
        for (int i = 0; i < allShowers.Length; i++)
        {
            allShowers[i].gameObject.SetActive(false);
        }

        GetTheData_ShowTheData();
    }

    private void GetTheData_ShowTheData()
    {
        Steam_Leaderboard_GlobalDesitions_Manager.instance.GetPlayerEntries
        (
            stages,
            20,
            new Action<int[]>((int[] scores) =>
            {
                loading.SetActive(false);
                // Packs past the number of returned scores stay hidden.
                for (int i = 0; i < scores.Length; i++)
                {
                    allShowers[i].gameObject.SetActive(true);
                    allShowers[i].SetInfo(scores[i] == 1);
                }
            })
        );
    }


}
