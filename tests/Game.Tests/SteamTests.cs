/*
 * Checks the game's Steam features: achievements, a leaderboard shown on an in-world board, global
 * and personal decision statistics, and the VIP lever add-on ownership. Each test boots the game
 * through the World base class. It then changes saved data, signs in users with SteamStandIn, or
 * marks the add-on owned. Frames are stepped so that callbacks and coroutines run before the
 * asserts. Panels are built with Make, which fills their inspector fields before they wake.
 */
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SteamTests : World
{
    /// <summary>
    /// The return value of GetAchievement is discarded, so only the out flag decides whether the
    /// achievement counts as unlocked.
    /// </summary>
    private static bool Unlocked(string achievement)
    {
        SteamUserStats.GetAchievement(achievement, out bool got);
        return got;
    }

    [Fact]
    public void Achievements_GrantedWhenTheirConditionHolds_StoredOnce()
    {
        Boot();
        // The kill count starts one below the point where the test expects the achievement. The
        // first check must leave it locked, and a single AddToKillCount then makes the next check
        // grant it.
        GM_PlayerData.instance.savedData.killCount = 1999;
        Steam_AchivementManager.instance.GetIf_Collateral();
        Assert.False(Unlocked("ACH_COLLATERAL"));
        GM_PlayerData.instance.AddToKillCount();
        Steam_AchivementManager.instance.GetIf_Collateral();
        Assert.True(Unlocked("ACH_COLLATERAL"));

        // Cards 1 to 19 must not grant the achievement. The call for card 20 grants it inside
        // SetCardAsUnlocked, with no separate GetIf call.
        for (int card = 1; card < 20; card++) GM_PlayerData.instance.SetCardAsUnlocked(card);
        Assert.False(Unlocked("ACH_EPISTEMOLOGY"));
        GM_PlayerData.instance.SetCardAsUnlocked(20);
        Assert.True(Unlocked("ACH_EPISTEMOLOGY"));

        PlayerSavedData_StageData[] stages = GM_PlayerData.instance.savedData.stageData;
        // Only the first 20 stages get their action outcome. The test expects this to earn the
        // utilitarian achievement but not the deontology one.
        foreach (PlayerSavedData_StageData stage in stages.Take(20)) stage.actionUnlocked = true;
        Steam_AchivementManager.instance.GetIf_TrueAchivement();
        Assert.True(Unlocked("ACH_TRUEUTILITARIANISM"));
        Assert.False(Unlocked("ACH_TRUEDEONTOLOGY"));
        Steam_AchivementManager.instance.GetIf_AllMinigames();
        Assert.False(Unlocked("ACH_PHILOSOPHER"));
        // With inaction now set on every stage, on top of the actions above, the all-minigames
        // check is expected to pass.
        foreach (PlayerSavedData_StageData stage in stages) stage.inactionUnlocked = true;
        Steam_AchivementManager.instance.GetIf_AllMinigames();
        Assert.True(Unlocked("ACH_PHILOSOPHER"));

        // Granting an achievement that is already unlocked must not store stats again, so the
        // store counter must be the same before and after.
        int stored = SteamUserStats.StoreCount;
        Steam_AchivementManager.instance.GiveAchievement("ACH_PHILOSOPHER");
        Assert.Equal(stored, SteamUserStats.StoreCount);
    }

    [Fact]
    public void Leaderboard_UploadedTimesComeBackRanked_InTheInWorldBoard()
    {
        Boot();
        // Three users sign in one after another, and each uploads a time in seconds to the same
        // board. The times 300, 125 and 61 are expected back as 5:00, 2:05 and 1:01, ranked #1 to
        // #3, so the largest time is listed first.
        foreach (var (id, name, seconds) in new[] { (2UL, "Alice", 300), (3UL, "Боб", 125), (1UL, "Player", 61) })
        {
            SteamStandIn.SignIn(76561190000000000UL + id, name);
            Steam_LeaderboardManager.instance.SetLeaderboardTime("LB_LoopEternal", null);
            // Steam hands the found board over at the next frame's callbacks.
            EngineHost.Step();
            Steam_LeaderboardManager.instance.SetNewLeaderboardEntry_Time(seconds);
            // This second step lets the upload's callback finish before the next user signs in.
            EngineHost.Step();
        }
        // There are four slots for three entries, so the last slot is expected to show a bare "#"
        // with a blank name and time.
        LeaderbardDisplayerSlot_Diegetic[] slots = Enumerable.Range(0, 4).Select(i => new LeaderbardDisplayerSlot_Diegetic
        {
            rank = Make<TextMeshPro>("Rank" + i), name = Make<TextMeshPro>("Name" + i), time = Make<TextMeshPro>("Time" + i)
        }).ToArray();
        Make<Steam_LeaderboardDisplayer_Diegetic>("Board", ("displayers", slots));
        // The displayer is given 1.2 seconds of frames to fetch the entries and fill the slots
        // before they are read.
        EngineHost.Run(1.2f);

        Assert.Equal(new[] { "#1", "#2", "#3", "#" }, slots.Select(s => s.rank.text));
        Assert.Equal(new[] { "Alice", "Боб", "Player", "" }, slots.Select(s => s.name.text));
        Assert.Equal(new[] { "5:00", "2:05", "1:01", "" }, slots.Select(s => s.time.text));
        // The Cyrillic name is expected to switch its slot to the configured Russian bold font.
        Assert.Equal(GM_ConfigSystem.instance.font_russian_Bold, slots[1].name.font);
    }

    /// <summary>
    /// Builds a stage pack with the fields every pack shares (stage id, name text and filler
    /// image), followed by any extra fields. Make sets fields in array order, so an extra field
    /// with a shared name would be set last.
    /// </summary>
    private static T Pack<T>(int stage, params (string, object)[] fields) where T : Component
    {
        return Make<T>("Pack" + stage, new (string, object)[] { ("stageID", stage), ("stageName", Make<TextMeshProUGUI>("Name")),
            ("filler", Make<Image>("Filler")) }.Concat(fields).ToArray());
    }

    [Fact]
    public void DecisionStatistics_GlobalShareAndPersonalEntriesShown_AndThePlayersName()
    {
        Boot();
        GM_PlayerData.instance.savedData.stageData[0].actionUnlocked = true;
        GM_PlayerData.instance.savedData.stageData[1].inactionUnlocked = true;
        // Board "001" gets votes true, false, true, and board "002" gets only false. The first
        // pack is expected to read 67% and 34%, the second 0% and 100%.
        foreach (var (board, votes) in new[] { ("001", new[] { true, false, true }), ("002", new[] { false, false, false }) })
        {
            Steam_Leaderboard_ForGlobalLeaderboardWriter writer = Make<Steam_Leaderboard_ForGlobalLeaderboardWriter>("Writer", ("leaderboardID", board));
            EngineHost.Step();
            // Users are signed in from the highest number down, so P1 is the one still signed in
            // when the name getter runs at the end.
            for (int p = votes.Length; p >= 1; p--)
            {
                SteamStandIn.SignIn(76561190000000000UL + (ulong)p, "P" + p);
                writer.WriteEntry(votes[p - 1]);
            }
        }

        Steam_GlobalDesition_Pack[] global = Enumerable.Range(0, 3).Select(i => Pack<Steam_GlobalDesition_Pack>(i,
            ("percentages", new[] { Make<TextMeshProUGUI>("Did"), Make<TextMeshProUGUI>("Didnt") }), ("fillBase", Make<Image>("Base")),
            ("fillCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)))).ToArray();
        GameObject menuButton = new GameObject("Button");
        Steam_GlobalDesition_Shower shower = Make<Steam_GlobalDesition_Shower>("Global", ("loading", new GameObject("Loading")),
            ("menuButton", menuButton), ("allShowers", global));
        Steam_PersonalDesition_Pack[] personal = Enumerable.Range(0, 3).Select(i => Pack<Steam_PersonalDesition_Pack>(i)).ToArray();
        Make<Steam_PersonalDesition_Shower>("Personal", ("loading", new GameObject("Loading")), ("allShowers", personal));
        // Before ShowData is called, only the menu button is checked. It must already be active
        // after a short run.
        EngineHost.Run(0.1f);
        Assert.True(menuButton.activeSelf);
        shower._0_ShowData();
        // The 3.5 seconds cover loading the boards and filling every pack.
        EngineHost.Run(3.5f);

        // Pack 0's name text is filled from the game's own name for stage 0.
        Assert.Equal("The Trolley Problem", EngineHost.GetField<TextMeshProUGUI>(global[0], "stageName").text);
        Assert.Equal(new[] { "67%", "34%", "0%", "100%" }, global.Take(2).SelectMany(g => EngineHost.GetField<TextMeshProUGUI[]>(g, "percentages")).Select(t => t.text));
        // Stage 2 has neither outcome unlocked and no board, and its global pack is expected to be
        // hidden.
        Assert.False(global[2].gameObject.activeSelf);
        // Stage 0 (action unlocked) and stage 1 (inaction unlocked) fill from opposite sides:
        // fillOrigin 0 and 1.
        Assert.Equal(new[] { 0, 1 }, personal.Take(2).Select(p => EngineHost.GetField<Image>(p, "filler").fillOrigin));
        Assert.False(personal[2].gameObject.activeSelf);

        TextMeshProUGUI[] texts = { Make<TextMeshProUGUI>("A"), Make<TextMeshProUGUI>("B") };
        Make<Steam_NameGetter>("Name", ("texts", texts));
        EngineHost.Step();
        // The name getter is expected to write the signed-in user's name into the second text.
        Assert.Equal("P1", texts[1].text);
    }

    [Fact]
    public void VipLever_NotOwnedUnlessATestSetsIt_ButtonFollowsOwnership()
    {
        Boot();
        // Nothing in a fresh test marks the add-on owned, so the flag starts false and the options
        // object hides the menu button.
        Assert.False(GM_PlayerData.instance.playerHasVipLever);
        GameObject button = new GameObject("DLC Button");
        Make<DLC_VipLever_ShowerHideOptions>("Options", ("dlcMenuButton", button));
        EngineHost.Run(0.1f);
        Assert.False(button.activeSelf);

        // Once ownership is set, a new options object is made so that it reads the changed
        // ownership when it starts.
        SteamStandIn.SetAppOwned(3550600, true);
        Assert.True(GM_PlayerData.instance.CheckForVipLeverDLC());
        Make<DLC_VipLever_ShowerHideOptions>("Options", ("dlcMenuButton", button));
        EngineHost.Run(0.1f);
        Assert.True(button.activeSelf);
        // Choosing the lever in the config is expected to make the UseVIPLever setting read "On".
        GM_ConfigSystem.instance.SetDLCLever();
        Assert.Equal("On", GM_LanguageTextFeeder.GetRightSettedLanguageText(GM_ConfigSystem.ConfigurationThing.UseVIPLever));
    }
}
