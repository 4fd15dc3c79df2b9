/*
 * Covers the VIP lever add-on in three cases: not owned, owned, and the VIP area stages.
 * NeedfulPeople adds the stage-19 corner to a running stage: a detector that shows either the
 * lever or the market, and a market lever whose event opens a pop-up menu. ExtraPath builds the
 * stage-selection locker so the tests can see whether the blocker or the new path stays on. The
 * last test checks the welcome pop-up, the trolley rewind and the recursion stage that adds a
 * human for each lever use.
 */
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using Xunit;

public class VipTests : World
{
    /// <summary>
    /// The only address the test expects to be opened when the market pop-up's button is pressed.
    /// </summary>
    private const string StorePage = "https://store.steampowered.com/app/3550600/The_Trolley_Solution__VIP/?beta=1";

    /// <summary>The needful-people stage's add-on corner: the VIP lever, or the market that sells it.</summary>
    private (GameObject lever, GameObject market, MenuContainer popUp, GameObject ender) NeedfulPeople(InGameMasters_LevelFlowController flow)
    {
        GameObject lever = new GameObject("VipLever"), market = new GameObject("Market"), ender = new GameObject("Ender");
        // The detector is built inactive so that the lever manager's dlcLever and dlcMarket are
        // set before either component wakes.
        GameObject detector = new GameObject("Detector");
        detector.SetActive(false);
        detector.AddComponent<NeedfulPeople_DLCDetector>();
        NeedfulPeople_DLCLeverManager manager = detector.AddComponent<NeedfulPeople_DLCLeverManager>();
        EngineHost.SetField(manager, "dlcLever", lever);
        EngineHost.SetField(manager, "dlcMarket", market);
        detector.SetActive(true);

        NeedfulPeople_MenuShower shower = null;
        // The button action is a lambda that reads shower only when pressed, so the menu can be
        // built before shower is assigned below.
        MenuContainer popUp = Menu("Market", false, new Vector2(960f, 200f), () => shower.A_GoToWebpage());
        // Uses the same layout as the stage description: nine numbered lines, then twelve
        // "$"-separated lines. The pop-up is later expected to read "Buy it", a blank line, then
        // "Now".
        string texts = string.Join("\n", Enumerable.Range(0, 9).Select(i => i.ToString()).Concat(Enumerable.Range(0, 12).Select(l => l + "$Buy it$Now")));
        shower = Make<NeedfulPeople_MenuShower>("MenuShower", ("text", new TextAsset(texts)), ("popUp", popUp),
            ("trolley", EngineHost.GetField<Trolley_MovementAnimation>(flow, "trolley")), ("enders", new[] { ender }),
            ("popUpText", Make<TextMeshProUGUI>("PopUpText")));
        // Pulling the market lever is expected to open the menu through this event.
        UnityEvent actions = new UnityEvent();
        actions.AddListener(shower.A_TurnOnMenu);
        MeshRenderer rendo = market.AddComponent<MeshRenderer>();
        rendo.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
        // The market is switched off while its lever component's fields are set, then switched on
        // so the lever wakes with them.
        market.SetActive(false);
        EngineHost.SetField(market.AddComponent<NeedfulPeople_MarketActivatorLever>(), "actions", actions);
        EngineHost.SetField(market.GetComponent<NeedfulPeople_MarketActivatorLever>(), "rendo", rendo);
        market.SetActive(true);
        return (lever, market, popUp, ender);
    }

    /// <summary>
    /// Builds the locker with a visible blocker and a hidden path and runs one frame, so the caller
    /// sees what the locker left on.
    /// </summary>
    private static (GameObject blocker, GameObject path) ExtraPath()
    {
        GameObject blocker = new GameObject("Blocker"), path = new GameObject("Path");
        path.SetActive(false);
        Make<LevelSelect_ExtraStagesLockerUnlocker>("Extra", ("blocker", blocker), ("newPath", path));
        EngineHost.Step();
        return (blocker, path);
    }

    [Fact]
    public void NotOwned_MarketLeverOpensThePopUpAndStorePage_ThenBackToTheHub()
    {
        // Stage 19 is the needful-people stage in the boot scene's stage list.
        InGameMasters_LevelFlowController flow = PlayStage(19);
        var (lever, market, popUp, ender) = NeedfulPeople(flow);
        EngineHost.Step();
        Assert.False(lever.activeSelf);
        Assert.True(market.activeSelf);
        Assert.Equal("Buy it\n\nNow", EngineHost.GetField<TextMeshProUGUI>(Object.FindObjectOfType<NeedfulPeople_MenuShower>(), "popUpText").text);

        // Pulling the market lever is expected to switch the game to the title-screen state right
        // away and turn off the ender.
        EngineHost.Send(market, "OnMouseDown");
        Assert.Equal(GM_GameDirector.GameState.TitleScreen, GM_GameDirector.instance.gameState);
        Assert.False(ender.activeSelf);
        EngineHost.Run(1f);
        Assert.True(popUp.transform.Find("Holder").gameObject.activeSelf);
        // This is the point where Menu placed the pop-up's button, in screen coordinates.
        ClickAt(new Vector2(960f, 200f));
        Assert.Equal(new[] { StorePage }, EngineHost.OpenedUrls);
        EngineHost.Run(1f);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);

        // Only the last stage's action outcome is set. Without the add-on, the extra path is
        // expected to stay blocked.
        GM_PlayerData.instance.savedData.stageData.Last().actionUnlocked = true;
        var (blocker, path) = ExtraPath();
        Assert.True(blocker.activeSelf);
        Assert.False(path.activeSelf);
    }

    [Fact]
    public void Owned_LeverInsteadOfMarket_VipMeshWhenChosen_ExtraPathOnceBeaten()
    {
        // Ownership is set before PlayStage boots, so the game sees it from the start.
        SteamStandIn.SetAppOwned(3550600, true);
        InGameMasters_LevelFlowController flow = PlayStage(19);
        var (lever, market, _, _) = NeedfulPeople(flow);
        EngineHost.Step();
        Assert.True(lever.activeSelf);
        Assert.False(market.activeSelf);

        Mesh vipMesh = new Mesh();
        // This lever is given the VIP mesh before SetDLCLever is called, and its renderer's mesh
        // is expected to stay null.
        TrainControl_TrainInteraction_Lever normal = Lever(false).lever;
        normal.SetVipLever(vipMesh);
        EngineHost.Step();
        GM_ConfigSystem.instance.SetDLCLever();
        // This lever is given the mesh after the lever has been chosen in the config, and its
        // renderer is expected to show the VIP mesh.
        TrainControl_TrainInteraction_Lever chosen = Lever(false).lever;
        chosen.SetVipLever(vipMesh);
        EngineHost.Step();
        Assert.Null(EngineHost.GetField<Renderer>(normal, "rendo").GetComponent<SkinnedMeshRenderer>().sharedMesh);
        Assert.Equal(vipMesh, EngineHost.GetField<Renderer>(chosen, "rendo").GetComponent<SkinnedMeshRenderer>().sharedMesh);

        // With the add-on owned but no outcome set on the last stage, the blocker is expected to
        // remain.
        var (blocker, path) = ExtraPath();
        Assert.True(blocker.activeSelf);
        GM_PlayerData.instance.savedData.stageData.Last().inactionUnlocked = true;
        (blocker, path) = ExtraPath();
        Assert.False(blocker.activeSelf);
        Assert.True(path.activeSelf);
    }

    [Fact]
    public void VipArea_WelcomeOnceWhileTimeStops_ComingSoonRewinds_RecursionAddsHumans()
    {
        Boot();
        BoxCollider door = new GameObject("Door").AddComponent<BoxCollider>();
        RectTransform welcome = Make<RectTransform>("Welcome");
        // Twelve "$"-separated lines of welcome text, the same layout as the other text assets.
        string source = string.Join("\n", Enumerable.Range(0, 12).Select(l => l + "$Welcome$VIP"));
        (string, object)[] fields = { ("welcome", welcome), ("popUpAnim", AnimationCurve.Linear(0f, 0f, 1f, 1f)),
            ("welocomeText", Make<TextMeshProUGUI>("Text")), ("welcomeSource", new TextAsset(source)), ("colls", new[] { door }) };
        Make<VIPArea_Welcome>("VIPArea", fields);
        // After 2.5 seconds, time is expected to be stopped, the welcome popped up to full scale
        // and the door collider off.
        EngineHost.Run(2.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(welcome.gameObject.activeSelf);
        Assert.Equal(Vector3.one, welcome.localScale);
        Assert.False(door.enabled);
        // After 19 more seconds, time runs again, the welcome is hidden and the door collider is
        // back on.
        EngineHost.Run(19f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(welcome.gameObject.activeSelf);
        Assert.True(door.enabled);
        // A second area built with the same fields must not stop time or show the welcome again:
        // it is shown once.
        Make<VIPArea_Welcome>("VIPArea", fields);
        EngineHost.Run(3f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(welcome.gameObject.activeSelf);

        CameraRig(new GameObject("Target").transform);
        var (lever, engine, railB) = Lever(false);
        Trolley_MovementAnimation trolley = engine.gameObject.AddComponent<Trolley_MovementAnimation>();
        EngineHost.SetField(trolley, "trainEngine", engine);
        EngineHost.SetField(trolley, "trolley", engine.transform);
        EngineHost.SetField(trolley, "sound", Sound_SoundPlayer.instance);
        // The trolley is set 6 seconds along, and _ReturnTrolleyToPosition is expected to bring it
        // back to 0.
        engine.ElapsedTime = 6f;
        Make<VipComingSoon_Manager>("ComingSoon", ("trolley", trolley))._ReturnTrolleyToPosition();
        Assert.Equal(0f, engine.ElapsedTime);

        GameObject template = new GameObject("Human");
        Transform last = new GameObject("First").transform;
        VipRecursion_Manager recursion = Make<VipRecursion_Manager>("Recursion", ("humanTemplate", template), ("lastHuman", last),
            ("extraPosition", new Vector3(0f, 0f, 5f)), ("lever", lever), ("originalTrack", EngineHost.GetField<SplineContainer>(Object.FindObjectOfType<TrainControl_RailSwitcher>(), "railA")),
            ("resetCamPosition", new GameObject("CamReset").transform), ("trolley", trolley));
        // Each pull moves the trolley to rail B. Each spawn is expected to place the next human 5
        // units further along z (5, then 10) and to take the trolley off rail B.
        for (int use = 1; use <= 2; use++)
        {
            EngineHost.Send(lever.gameObject, "OnMouseDown");
            Assert.Equal(railB, engine.Container);
            recursion._SpawnNewHuman();
            Assert.Equal(use * 5f, EngineHost.GetField<Transform>(recursion, "lastHuman").position.z);
            Assert.NotEqual(railB, engine.Container);
        }
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Human(Clone)"));
        // Made usable again, the lever swings over once, then sticks from the end it came to.
        EngineHost.Send(lever.gameObject, "OnMouseDown");
        EngineHost.Run(1f);
        EngineHost.Send(lever.gameObject, "OnMouseDown");
        EngineHost.Step();
        // The handle is expected to rest between 45 and 60 degrees around z, near the right-hand
        // position, which is rotated 60 degrees.
        Assert.InRange(EngineHost.GetField<Transform>(lever, "lever").eulerAngles.z, 45f, 60f);
    }
}
