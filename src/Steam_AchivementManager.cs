/*
 * Grants and clears Steam achievements through SteamUserStats, and checks saved player data for
 * the achievements that progress earns. The first instance to wake becomes the static instance.
 * Callers use GiveAchievement directly, or call the GetIf_ checks, which count flags in
 * GM_PlayerData's saved data and award when a threshold is met. Every grant or clear that changes
 * something is followed by StoreStats, and no call does anything while SteamManager is not
 * initialized.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Steamworks;
using System.Linq;
using System;

public class Steam_AchivementManager : MonoBehaviour
{
    public static Steam_AchivementManager instance;
    /// <summary>
    /// These are Steam API names for the achievements and must match the IDs set up for the app.
    /// </summary>
    private string
    deontology = "ACH_DEONTOLOGY", utilitarianism = "ACH_UTILITARIANISM",
    trueDeontonlogist = "ACH_TRUEDEONTOLOGY", trueUtilitarian = "ACH_TRUEUTILITARIANISM",
    philosopher = "ACH_PHILOSOPHER", collateral = "ACH_COLLATERAL", epistemology = "ACH_EPISTEMOLOGY",
    omnibenevolist = "ACH_OMNI", nescience = "ACH_DEJABUS", romanticism = "ACH_ROMANTIC",
    absurdism = "ACH_ABSURDISM";

    [HideInInspector]
    public string rhetorician = "ACH_ARGUE";

    /// <summary>
    /// This is the kill count needed for the collateral achievement. The two bools stop their
    /// checks from running again on this instance once they have awarded.
    /// </summary>
    private int collateralAmount = 2000;
    private bool collateralGiven, epistemologyGiven;
    
    /// <summary>
    /// Later copies neither replace the first instance nor get destroyed.
    /// </summary>
    private void Awake() { if (instance == null) { instance = this; } }

    public void GiveAchievement(string achivementToGive)
    {
        if (!SteamManager.Initialized) return;  
        // The out value is true when the achievement is already unlocked, and in that case nothing
        // is written or stored.
        SteamUserStats.GetAchievement(achivementToGive, out bool Available);
        if (Available) return;

        SteamUserStats.SetAchievement(achivementToGive);
        SteamUserStats.StoreStats();
    }

    public void TakeAchievement(string achivementToTake)
    {
        if (!SteamManager.Initialized) return;
        // Only an unlocked achievement is cleared and stored, so clearing a locked one costs
        // nothing.
        SteamUserStats.GetAchievement(achivementToTake, out bool available);
        if (!available) return;

        SteamUserStats.ClearAchievement(achivementToTake);
        SteamUserStats.StoreStats();
    }

    public void GetIf_Collateral()
    {
        if(collateralGiven) return;
        // With a threshold of 2000, a kill count of 2000 awards and 1999 does not.
        if(GM_PlayerData.instance.savedData.killCount >= collateralAmount)
        {
            collateralGiven = true;
            GiveAchievement(collateral);
        }
    }

    public void GetIf_Epistemology()
    {
        if(epistemologyGiven) return;
        int cardCounter = 0;
        foreach(bool card in GM_PlayerData.instance.savedData.cardsCollected)
        {
            if (card) cardCounter++;
        }
        // This awards only when every entry is true, and an empty array also passes because zero
        // equals zero.
        if(cardCounter == GM_PlayerData.instance.savedData.cardsCollected.Length)
        {
            epistemologyGiven = true;
            GiveAchievement(epistemology);
        }
    }

    public void GetIf_Romance()
    {
        // No flag guards this check, so each passing call reaches GiveAchievement, which returns
        // early once the achievement is unlocked.
        int romanceCounter = 0;
        for(int i = 0; i < GM_PlayerData.instance.savedData.otome.Length; i++)
        {
            if(GM_PlayerData.instance.savedData.otome[i]) romanceCounter++;
        }

        if(romanceCounter == GM_PlayerData.instance.savedData.otome.Length)
        {
            GiveAchievement(romanticism);
        }
    }

    public void GetIf_AllMinigames()
    {
        int gameCounter = 0;
        // Two stages are excluded by name, so the target is the length minus two. For example, 20
        // stages need 18 others with action or inaction unlocked.
        int target = GM_PlayerData.instance.savedData.stageData.Length - 2;

        for(int i = 0; i < GM_PlayerData.instance.savedData.stageData.Length; i++)
        {
            if (GM_PlayerData.instance.savedData.stageData[i].stageName == "Philanthropy" || GM_PlayerData.instance.savedData.stageData[i].stageName == "TrolleyOPoly")
            {
                continue;
            }
            if(GM_PlayerData.instance.savedData.stageData[i].actionUnlocked || GM_PlayerData.instance.savedData.stageData[i].inactionUnlocked)
            {
                gameCounter++;
            }
        }
        if(gameCounter >= target)
        {
            GiveAchievement(philosopher);
        }
    }

    public void GetIf_TrueAchivement()
    {
        int ACTIONUnlocked = 0, INACTIONUnlocked = 0;
        string[] StrangeStages = { "TheTrolleySolution", "Philanthropy" };
        // This assumes stageData has at least 20 entries and reads only the first 20.
        for (int i = 0; i < 20; i++)
        {
            // The two stages named here are skipped, so with 20 entries that include both, 18
            // remain, which matches the counts checked below.
            if (StrangeStages.Contains(GM_PlayerData.instance.savedData.stageData[i].stageName)) continue;
            if (GM_PlayerData.instance.savedData.stageData[i].inactionUnlocked) INACTIONUnlocked++;
            if (GM_PlayerData.instance.savedData.stageData[i].actionUnlocked) ACTIONUnlocked++;
        }

        // Utilitarian means every counted stage has action unlocked and none has inaction, and the
        // deontologist check below is its mirror.
        if (INACTIONUnlocked == 0 && ACTIONUnlocked == 18)
        {
            GiveAchievement(trueUtilitarian);
        }

        if (INACTIONUnlocked == 18 && ACTIONUnlocked == 0)
        {
            GiveAchievement(trueDeontonlogist);
        }
    }

    [HideInInspector]
    public string solution = "ACH_SOLUTION";

    [ContextMenu("DELETE SPECIFIC")]
    void DeleteAnAchivement() { TakeAchievement(trueUtilitarian); }

    [ContextMenu("CLEAR")]
    public void TakeAllAchievements()
    {
        // The list names all thirteen achievement strings declared in this class, public ones
        // included, and each one is cleared and stored separately.
        string[] clearAchivements = { deontology, utilitarianism,
                    trueDeontonlogist, trueUtilitarian,
                    philosopher, collateral, epistemology, omnibenevolist, nescience, romanticism, rhetorician, absurdism, solution };
        foreach (string achivement in clearAchivements) { TakeAchievement(achivement); }
    }
}
