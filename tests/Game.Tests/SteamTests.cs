using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using Xunit;

public class SteamTests : World
{
    private static bool Unlocked(string achievement)
    {
        SteamUserStats.GetAchievement(achievement, out bool got);
        return got;
    }

    [Fact]
    public void Achievements_GrantedWhenTheirConditionHolds_StoredOnce()
    {
        Boot();
        GM_PlayerData.instance.savedData.killCount = 1999;
        Steam_AchivementManager.instance.GetIf_Collateral();
        Assert.False(Unlocked("ACH_COLLATERAL"));
        GM_PlayerData.instance.AddToKillCount();
        Steam_AchivementManager.instance.GetIf_Collateral();
        Assert.True(Unlocked("ACH_COLLATERAL"));

        for (int card = 0; card < 19; card++) GM_PlayerData.instance.SetCardAsUnlocked(card);
        Assert.False(Unlocked("ACH_EPISTEMOLOGY"));
        GM_PlayerData.instance.SetCardAsUnlocked(19);
        Assert.True(Unlocked("ACH_EPISTEMOLOGY"));

        PlayerSavedData_StageData[] stages = GM_PlayerData.instance.savedData.stageData;
        foreach (PlayerSavedData_StageData stage in stages.Take(20)) stage.actionUnlocked = true;
        Steam_AchivementManager.instance.GetIf_TrueAchivement();
        Assert.True(Unlocked("ACH_TRUEUTILITARIANISM"));
        Assert.False(Unlocked("ACH_TRUEDEONTOLOGY"));
        Steam_AchivementManager.instance.GetIf_AllMinigames();
        Assert.False(Unlocked("ACH_PHILOSOPHER"));
        foreach (PlayerSavedData_StageData stage in stages) stage.inactionUnlocked = true;
        Steam_AchivementManager.instance.GetIf_AllMinigames();
        Assert.True(Unlocked("ACH_PHILOSOPHER"));

        int stored = SteamUserStats.StoreCount;
        Steam_AchivementManager.instance.GiveAchievement("ACH_PHILOSOPHER");
        Assert.Equal(stored, SteamUserStats.StoreCount);
    }

    [Fact]
    public void Leaderboard_UploadedTimesComeBackRanked_InTheInWorldBoard()
    {
        Boot();
        foreach (var (id, name, seconds) in new[] { (2UL, "Alice", 300), (3UL, "Боб", 125), (1UL, "Player", 61) })
        {
            SteamStandIn.SignIn(76561190000000000UL + id, name);
            Steam_LeaderboardManager.instance.SetLeaderboardTime("LB_LoopEternal", null);
            Steam_LeaderboardManager.instance.SetNewLeaderboardEntry_Time(seconds);
        }
        LeaderbardDisplayerSlot_Diegetic[] slots = Enumerable.Range(0, 4).Select(i => new LeaderbardDisplayerSlot_Diegetic
        {
            rank = Make<TextMeshPro>("Rank" + i), name = Make<TextMeshPro>("Name" + i), time = Make<TextMeshPro>("Time" + i)
        }).ToArray();
        Make<Steam_LeaderboardDisplayer_Diegetic>("Board", ("displayers", slots));
        EngineHost.Run(1.2f);

        Assert.Equal(new[] { "#1", "#2", "#3", "#" }, slots.Select(s => s.rank.text));
        Assert.Equal(new[] { "Alice", "Боб", "Player", "" }, slots.Select(s => s.name.text));
        Assert.Equal(new[] { "5:00", "2:05", "1:01", "" }, slots.Select(s => s.time.text));
        Assert.Equal(GM_ConfigSystem.instance.font_russian_Bold, slots[1].name.font);
    }

    [Fact]
    public void DecisionStatistics_GlobalShareAndPersonalEntries_AndThePlayersName()
    {
        Boot();
        Steam_Leaderboard_ForGlobalLeaderboardWriter writer = Make<Steam_Leaderboard_ForGlobalLeaderboardWriter>("Writer", ("leaderboardID", "002"));
        EngineHost.Step();
        foreach (var (id, did) in new[] { (2UL, true), (3UL, false), (4UL, false), (1UL, true) })
        {
            SteamStandIn.SignIn(76561190000000000UL + id, "P" + id);
            writer.WriteEntry(did);
        }
        Steam_Leaderboard_ForGlobalLeaderboardWriter first = Make<Steam_Leaderboard_ForGlobalLeaderboardWriter>("Writer", ("leaderboardID", "001"));
        EngineHost.Step();
        first.WriteEntry(false);

        float[] shares = null;
        Steam_Leaderboard_GlobalDesitions_Manager.instance.GetPercentages(new[] { "001", "002", "003" }, 3, p => shares = p);
        Assert.Equal(new[] { 0f, 50f, 50f }, shares);
        int[] mine = null;
        Steam_Leaderboard_GlobalDesitions_Manager.instance.GetPlayerEntries(new[] { "001", "002", "003" }, 3, s => mine = s);
        Assert.Equal(new[] { 0, 1 }, mine);

        TextMeshProUGUI[] texts = { Make<TextMeshProUGUI>("A"), Make<TextMeshProUGUI>("B") };
        Make<Steam_NameGetter>("Name", ("texts", texts));
        EngineHost.Step();
        Assert.Equal("P1", texts[1].text);
    }

    [Fact]
    public void VipLever_NotOwnedUnlessATestSetsIt_ButtonFollowsOwnership()
    {
        Boot();
        Assert.False(GM_PlayerData.instance.playerHasVipLever);
        GameObject button = new GameObject("DLC Button");
        Make<DLC_VipLever_ShowerHideOptions>("Options", ("dlcMenuButton", button));
        EngineHost.Run(0.1f);
        Assert.False(button.activeSelf);

        SteamStandIn.SetAppOwned(3550600, true);
        Assert.True(GM_PlayerData.instance.CheckForVipLeverDLC());
        Make<DLC_VipLever_ShowerHideOptions>("Options", ("dlcMenuButton", button));
        EngineHost.Run(0.1f);
        Assert.True(button.activeSelf);
        GM_ConfigSystem.instance.SetDLCLever();
        Assert.Equal("On", GM_LanguageTextFeeder.GetRightSettedLanguageText(GM_ConfigSystem.ConfigurationThing.UseVIPLever));
    }
}
