/*
 * Drives a menu panel of per-stage global decision bars. Start hides every pack and counts the
 * beaten stages. _0_ShowData activates and resets that many packs, then either replays them or
 * asks the leaderboard manager once for percentages, feeding each result into a pack. _1_HideData
 * fades them out, and the menu button shows only when at least one stage has been beaten.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Steam_GlobalDesition_Shower : MonoBehaviour
{
    private bool fetchedAlready;
    private int amountToFetch;
    /// <summary>
    /// These stage keys are passed to the leaderboard manager together with amountToFetch.
    /// </summary>
    private string[] stages = new string[]
    { "001", "002", "003", "004", "005", "006", "007", "008", "009", "010",
      "011", "012", "013", "014", "015", "016", "017", "018", "019", "020"};

    [SerializeField]
    private GameObject loading;
    [SerializeField]
    private GameObject menuButton;

    [SerializeField]
    private Steam_GlobalDesition_Pack[] allShowers;

    void Start()
    {
        for (int i = 0; i < allShowers.Length; i++) { allShowers[i].gameObject.SetActive(false); }
        amountToFetch = GM_PlayerData.instance.GetHowManyStagesHasBeaten();
        // The button check is deferred by 0.05 s through Invoke, which finds the method by its
        // name string, so renaming the method breaks the call.
        Invoke("GetIffButtonShouldBeActive", 0.05f);
    }

    private void FillTheTHing()
    {
        if (fetchedAlready) { return; }
        loading.SetActive(true);
        // The callback fills one pack per returned percentage, so the result must be no longer
        // than allShowers. fetchedAlready is set only inside the callback.
        Steam_Leaderboard_GlobalDesitions_Manager.instance.GetPercentages(stages, amountToFetch, (percentages) => 
        {
            loading.SetActive(false);
            for(int i = 0; i < percentages.Length; i++)
            {
                allShowers[i].SetGlobalInfo(percentages[i]);
                allShowers[i].ShowInfo();
            }
            fetchedAlready = true;
            return;
        });
    }

    private void GetIffButtonShouldBeActive()
    {
        bool available = GM_PlayerData.instance.GetHowManyStagesHasBeaten() > 0;
        menuButton.SetActive(available);
    }

    public void _0_ShowData()
    {
        // This assumes allShowers holds at least amountToFetch entries.
        for (int i = 0; i < amountToFetch; i++) 
        {
            allShowers[i].gameObject.SetActive(true);
            allShowers[i].ResetShowers();
        }
        // ResetShowers leaves the targets set by the first fetch on each pack, so later openings
        // replay the fill without another request.
        if (fetchedAlready)
        {
            for (int i = 0; i < amountToFetch; i++)
            {
                allShowers[i].ShowInfo();
            }
            return;
        }
        FillTheTHing();
    }

    public void _1_HideData()
    {
        for (int i = 0; i < amountToFetch; i++) { allShowers[i].HideInfo(); }
    }
}
