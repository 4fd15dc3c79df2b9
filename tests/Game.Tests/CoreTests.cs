/*
 * Exercises the game's core flow through the test World. It covers menu navigation and scene
 * loads, pausing, a stage from description to saved outcome, save persistence and stats, the hub's
 * stations and trolley ride, levers switching rails, and progress rules. Stages come from
 * PlayStage, or from a SceneBuilder hook that fills a scene when the loader opens it. Time is
 * driven by EngineHost.Step and Run, and input by ClickAt, Click, SetKey and Send. GM_* singletons
 * carry state between the steps of a test, so assertions read them after each action.
 */
using System.Linq;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using UnityEngine.UI;
using Xunit;

public class CoreTests : World
{
    [Fact]
    public void Menus_ButtonOpensAnotherMenu_ReturnsAndLoadsScenes()
    {
        Boot();
        MenuManagerBridge bridge = new GameObject("Bridge").AddComponent<MenuManagerBridge>();
        // Each menu has one button at the given screen point. Main's button opens Options by name
        // through the bridge.
        MenuContainer main = Menu("Main", true, new Vector2(300f, 300f), () => bridge._0_OpenMenu("Options"));
        bool pressed = false;
        MenuContainer options = Menu("Options", false, new Vector2(900f, 300f), () => pressed = true);
        // One frame lets the menus set up, which hides the non-starting menu's Holder.
        EngineHost.Step();
        Assert.False(options.transform.Find("Holder").gameObject.activeSelf);

        ClickAt(new Vector2(300f, 300f));
        // One second covers the menu transition, after which the opened menu's image is fully
        // opaque.
        EngineHost.Run(1f);
        Assert.True(options.transform.Find("Holder").gameObject.activeSelf);
        Assert.False(main.transform.Find("Holder").gameObject.activeSelf);
        Assert.Equal(1f, options.GetComponentInChildren<Image>().color.a);

        ClickAt(new Vector2(900f, 300f));
        Assert.True(pressed);
        // Called with null, it must still step back to the menu that opened Options.
        GM_ControlManager.instance.ReturnToPreviusMenu(null);
        EngineHost.Run(1f);
        Assert.True(main.transform.Find("Holder").gameObject.activeSelf);
        Assert.False(options.transform.Find("Holder").gameObject.activeSelf);

        // Hub -> options -> back by id -> the card gallery opened and closed: the hub menu stays.
        ClickAt(new Vector2(300f, 300f));
        // Opens Main by id from Options, so the gallery below starts with Main on top.
        bridge._0_OpenMenu("Main");
        RectTransform close = Ui("Close", null, ScreenCentre, new Vector2(150f, 80f));
        TextMeshProUGUI label = Ui("Label", close, Vector2.zero, Vector2.one).gameObject.AddComponent<TextMeshProUGUI>();
        Philomon_CardMenuShower gallery = Make<Philomon_CardMenuShower>("Gallery", ("theButton", close.gameObject.AddComponent<UI_Buttons>()),
            ("raycaster", close.gameObject.AddComponent<GraphicRaycaster>()),
            ("allTheMenu", new GameObject("AllTheMenu")), ("popUpCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)), ("cardGO", new GameObject("Card").transform),
            ("card_name", label), ("card_Current", label), ("card_Quote", label));
        // StageSelect state is set before the gallery opens. Its enter and exit must leave the
        // menu state as it was.
        GM_GameDirector.instance.ChangeGameState(GM_GameDirector.GameState.StageSelect);
        gallery._CardMenu_Enter();
        EngineHost.Run(1f);
        gallery._CardMenu_Exit();
        EngineHost.Run(1f);
        Assert.True(main.transform.Find("Holder").gameObject.activeSelf);
        Assert.False(options.transform.Find("Holder").gameObject.activeSelf);

        bridge._2_LoadTitleScreen();
        EngineHost.Run(1f);
        Assert.Equal("000_TitleScreen", SceneManager.GetActiveScene().name);
        Assert.Equal(GM_GameDirector.GameState.TitleScreen, GM_GameDirector.instance.gameState);
        // Loads the stage selection scene and sets the StageSelect state.
        bridge._2_LoadScene();
        EngineHost.Run(1f);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
        Assert.Equal(GM_GameDirector.GameState.StageSelect, GM_GameDirector.instance.gameState);
        bridge._1_QuitGame();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void Pause_StopsFlowAndActions_AndTheStageCannotFinish()
    {
        InGameMasters_LevelFlowController flow = PlayStage(0);
        GameObject blocker = new GameObject("Blocker");
        Make<TMathP_Blockerer>("Pauser", ("ilBlockerino", blocker));
        MenuContainer pause = Menu("Pause", false, new Vector2(960f, 300f), GM_PauseR.instance._UnPause);
        GameObject pauseHolder = pause.transform.Find("Holder").gameObject;
        EngineHost.Step();
        float played = GM_PlayerData.instance.savedData.gameTime;

        // Held for exactly one frame, so the pause toggles once.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        Assert.Equal(GM_PauseR.PauseState.Paused, GM_PauseR.instance.pauseState);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(blocker.activeSelf);
        // Finishing while paused is ignored: the stage scene stays and the flow state stays
        // PausedGame.
        flow.FinishStageAndSaveGame();
        EngineHost.Run(1f);
        Assert.Equal(BootScene.Stages[0], SceneManager.GetActiveScene().name);
        Assert.Equal(InGameMasters_LevelFlowController.InGameStates.PausedGame, flow.state);
        Assert.True(pauseHolder.activeSelf);
        // The pause menu has faded fully in.
        Assert.Equal(1f, pause.GetComponentInChildren<TextMeshProUGUI>().color.a);

        // Resume from the pause menu: the menu closes and no pause menu is shown in play.
        ClickAt(new Vector2(960f, 300f));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(blocker.activeSelf);
        Assert.Equal(InGameMasters_LevelFlowController.InGameStates.InGame, flow.state);
        EngineHost.Run(1f);
        Assert.False(pauseHolder.activeSelf);
        // played was read before pausing. During the paused second time scale was zero, so the
        // gain comes from the second after resuming.
        Assert.True(GM_PlayerData.instance.savedData.gameTime > played + 0.9f);
    }

    [Fact]
    public void StageFlow_DescriptionThenPlay_OutcomeSavedAndHubLoads()
    {
        Boot();
        InGameMasters_LevelFlowController flow = null;
        // Builds the stage only when the loader opens stage 0 and keeps its flow controller for
        // the assertions.
        EngineHost.SceneBuilder = scene => { if (scene == BootScene.Stages[0]) flow = StageScene(); };
        GM_SceneLoader.instance.LoadNewScene(BootScene.Stages[0], GM_GameDirector.GameState.Stage);
        EngineHost.Run(1.5f);
        Assert.Equal(InGameMasters_LevelFlowController.InGameStates.Description_TextFadeIN, flow.state);
        // Game time is not counted while the description shows.
        Assert.Equal(0f, GM_PlayerData.instance.savedData.gameTime);

        // The first click skips the text fade. The second starts play, which is in progress after
        // one more second.
        EngineHost.Click(ScreenCentre);
        Assert.Equal(InGameMasters_LevelFlowController.InGameStates.Description_WaitingForPlayerInput, flow.state);
        EngineHost.Click(ScreenCentre);
        EngineHost.Run(1f);
        Assert.Equal(InGameMasters_LevelFlowController.InGameStates.InGame, flow.state);
        SplineAnimate engine = Object.FindObjectOfType<SplineAnimate>();
        EngineHost.Run(2f);
        // The trolley runs on its spline only once play has begun.
        Assert.True(engine.ElapsedTime > 1.5f);
        Assert.True(GM_PlayerData.instance.savedData.gameTime > 1.5f);

        // Marking an action first makes GivePlayerPoints unlock the action outcome rather than
        // inaction, as the saved flags show.
        GM_PlayerData.instance.SetHasPlayerDidSomething();
        flow.GivePlayerPoints();
        flow.FinishStageAndSaveGame();
        EngineHost.Run(1f);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
        // Read from disk, so these values prove the save was written, not just held in memory.
        PlayerSavedData saved = GM_SaveSystem.LoadSaveFile();
        Assert.True(saved.stageData[0].actionUnlocked);
        Assert.False(saved.stageData[0].inactionUnlocked);
        Assert.True(saved.stageData[0].wasStagePlayedOnceAtleast);
        Assert.True(saved.stageData[1].isStageUnlocked);
        Assert.Equal(1, saved.points);
        Assert.Equal(1, GM_PlayerData.instance.stagesJustUnlocked);
    }

    [Fact]
    public void SaveData_ReloadsAcrossRuns_PityAfterFails_DeleteStartsOver_Stats()
    {
        InGameMasters_LevelFlowController flow = PlayStage(2);
        // Two pity awards are not enough. The third unlocks inaction on stage 2 and also opens
        // stage 3.
        flow.GivePittyPointsActionStage();
        flow.GivePittyPointsActionStage();
        Assert.False(GM_PlayerData.instance.savedData.stageData[2].inactionUnlocked);
        flow.GivePittyPointsActionStage();
        Assert.True(GM_PlayerData.instance.savedData.stageData[2].inactionUnlocked);
        Assert.True(GM_PlayerData.instance.savedData.stageData[3].isStageUnlocked);
        flow.GivePlayerPointsActionStage();
        Assert.True(GM_PlayerData.instance.savedData.stageData[2].actionUnlocked);
        GM_PlayerData.instance.AddToKillCount();
        GM_PlayerData.instance.AddToKillCount();
        GM_PlayerData.instance.SetCardAndSave(4);
        // 3725 s = 1 h 2 min 5 s, shown below as 1:02:05.
        GM_PlayerData.instance.savedData.gameTime = 3725f;
        GM_PlayerData.instance.SaveThegame();

        // Simulates a new run: host and singletons are cleared, but the same persistent path is
        // kept so Boot reads the file just saved.
        EngineHost.Reset();
        ClearSingletons();
        EngineHost.PersistentDataPath = dataPath;
        Boot();
        // Three fails come from the three pity awards.
        Assert.Equal(3, GM_PlayerData.instance.savedData.stageData[2].numberOfFails);
        Assert.Equal(2, GM_PlayerData.instance.savedData.points);
        Assert.True(GM_PlayerData.instance.GetIfCardIsUnlocked(4));
        TextMeshProUGUI[] texts = Enumerable.Range(0, 4).Select(i => Make<TextMeshProUGUI>("Stat" + i)).ToArray();
        GameObject babyKiller = new GameObject("BabyKiller");
        Make<Credits_PlayerStatsShower>("Stats", ("gameTimeShower", texts[0]), ("casualtiesShower", texts[1]),
            ("stageBeatenShower", texts[2]), ("cardsCollectedShower", texts[3]), ("babyKillerShower", babyKiller));
        EngineHost.Step();
        // Expected time, casualty count, stages beaten and cards collected, in the order of the
        // texts array.
        Assert.Equal(new[] { "1:02:05", "2", "1/32", "1/20" }, texts.Select(t => t.text));
        // The special display stays hidden for this save.
        Assert.False(babyKiller.activeSelf);

        new GameObject("Bridge").AddComponent<MenuSettingsBridge>()._DeleteSavedData();
        Assert.Equal(0, GM_SaveSystem.LoadSaveFile().points);
        Assert.False(GM_PlayerData.instance.GetIfStageIsUnlocked(3));
        // After deletion only the first stage is unlocked again.
        Assert.True(GM_PlayerData.instance.GetIfStageIsUnlocked(0));
    }

    private static LevelSelect_TrolleyStation Station(int index)
    {
        GameObject go = new GameObject("Station");
        // Inactive while fields are set, so the station wakes with them in place.
        go.SetActive(false);
        LevelSelect_TrolleyStation station = go.AddComponent<LevelSelect_TrolleyStation>();
        station.sceneIndex = index;
        GameObject flag = new GameObject("Flag");
        Transform stop = new GameObject("Stop").transform;
        // Each station's stop and rail sit at x = index × 10, so stations never overlap.
        stop.position = new Vector3(index * 10f, 0f, 50f);
        MeshRenderer rendo = go.AddComponent<MeshRenderer>();
        rendo.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
        foreach (var (field, value) in new (string, object)[] { ("positionForTrolley", stop), ("rail", Rail("Rail" + index, index * 10f)),
            ("rendo", rendo), ("flag_Half_Full", new Texture[] { new Texture(), new Texture(), new Texture() }),
            ("flagRendo", flag.AddComponent<MeshRenderer>()), ("flagGO", flag), ("flagAnim", flag.AddComponent<Animator>()),
            ("scaleCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)) })
        {
            EngineHost.SetField(station, field, value);
        }
        go.SetActive(true);
        return station;
    }

    [Fact]
    public void Hub_LockedStationsHide_NewOneGrowsIn_ClickRidesToTheStage()
    {
        Boot();
        GM_PlayerData.instance.savedData.stageData[0].actionUnlocked = true;
        GM_PlayerData.instance.savedData.stageData[1].isStageUnlocked = true;
        // Marks stage 1 as just unlocked, so its station must grow in instead of appearing at
        // once.
        GM_PlayerData.instance.stagesJustUnlocked = 1;
        LevelSelect_TrolleyStation[] stations = null;
        TextMeshPro billboard = null;
        EngineHost.SceneBuilder = scene =>
        {
            // Only the hub scene is built; any other scene loads empty.
            if (scene != "000_StageSelection") return;
            SplineAnimate engine = Engine(Rail("Entry", 0f));
            Trolley_MovementAnimation sway = engine.gameObject.AddComponent<Trolley_MovementAnimation>();
            EngineHost.SetField(sway, "trolley", new GameObject("Body").transform);
            EngineHost.SetField(sway, "loopSound", engine.gameObject.AddComponent<AudioSource>());
            engine.gameObject.SetActive(true);
            billboard = Make<TextMeshPro>("Billboard");
            Make<LevelSelect_BilboardFeedback>("Feedback", ("stageDisplay", billboard));
            AnimationCurve linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            Make<LevelSelect_Manager>("Hub", ("trolley", engine), ("trolleySway", sway), ("arriveCurve", linear),
                ("movementCurve", linear), ("multiplierCurve", linear), ("buttons", new GameObject[0]));
            // Three stations: 0 played, 1 newly unlocked, 2 still locked.
            stations = Enumerable.Range(0, 3).Select(Station).ToArray();
        };
        GM_SceneLoader.instance.GoToStageSelection();
        EngineHost.Run(0.2f);
        Assert.True(stations[0].gameObject.activeSelf);
        Assert.False(stations[2].gameObject.activeSelf);
        // Early on, the new station is at zero scale. After 1.5 s more it has reached full size.
        Assert.Equal(Vector3.zero, stations[1].transform.localScale);
        Assert.Equal(Texture2DOf(stations[0], 1), EngineHost.GetField<Renderer>(stations[0], "flagRendo").material.mainTexture);
        EngineHost.Run(1.5f);
        Assert.Equal(Vector3.one, stations[1].transform.localScale);

        EngineHost.Send(stations[1].gameObject, "OnMouseEnter");
        // Hovering shows the station's stage title on the billboard.
        Assert.Equal("Different Point of View", billboard.text);
        EngineHost.Send(stations[1].gameObject, "OnMouseDown");
        EngineHost.Run(2f);
        // Two seconds after the click the hub is still active while the trolley rides station 1's
        // rail.
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
        SplineAnimate trolley = Object.FindObjectOfType<SplineAnimate>();
        Assert.Equal(EngineHost.GetField<SplineContainer>(stations[1], "rail"), trolley.Container);
        Assert.Equal(40f, trolley.transform.position.z, 0);
        EngineHost.Run(1f);
        // One second later, stage 1 loads in the Stage state.
        Assert.Equal(BootScene.Stages[1], SceneManager.GetActiveScene().name);
        Assert.Equal(GM_GameDirector.GameState.Stage, GM_GameDirector.instance.gameState);
    }

    private static Texture Texture2DOf(LevelSelect_TrolleyStation station, int index)
    {
        return EngineHost.GetField<Texture[]>(station, "flag_Half_Full")[index];
    }

    [Fact]
    public void Lever_SwingsSwitchesRailAndMarksAction_SingleUseActsOnce()
    {
        InGameMasters_LevelFlowController flow = PlayStage(0);
        var (lever, engine, railB) = Lever(false);
        // Puts the trolley part-way along its rail before the switch.
        engine.ElapsedTime = 3f;
        EngineHost.Step();

        EngineHost.Send(lever.gameObject, "OnMouseDown");
        // The switch happens on the click itself, moving the trolley onto railB at the checked
        // position.
        Assert.Equal(railB, engine.Container);
        Assert.Equal(5f, engine.transform.position.x, 3);
        Assert.Equal(30f, engine.transform.position.z, 1);
        EngineHost.Run(1f);
        Transform handle = EngineHost.GetField<Transform>(lever, "lever");
        // After a second the handle has finished swinging to 60 degrees.
        Assert.Equal(60f, handle.eulerAngles.z, 1);

        // Clears the rail so a second switch would show. A single-use lever leaves it null.
        engine.Container = null;
        EngineHost.Send(lever.gameObject, "OnMouseDown");
        Assert.Null(engine.Container);
        // The lever marked an action, so the points unlock the action outcome.
        flow.GivePlayerPoints();
        Assert.True(GM_PlayerData.instance.savedData.stageData[0].actionUnlocked);
    }

    [Fact]
    public void Lever_LockedByTheTrolleysTrigger_AndIgnoredWhilePaused()
    {
        PlayStage(0);
        var (lever, engine, railB) = Lever(true);
        TrainControl_TrainInteraction_Lever_Trigger trigger = Make<TrainControl_TrainInteraction_Lever_Trigger>("Trigger", ("leverScript", lever));
        // Clicks are ignored while paused.
        GM_PauseR.instance._Pause();
        EngineHost.Send(lever.gameObject, "OnMouseDown");
        Assert.NotEqual(railB, engine.Container);
        GM_PauseR.instance._UnPause();

        // A multi-use lever is never locked; only the trolley locks a single-use one.
        EngineHost.Send(trigger.gameObject, "OnTriggerEnter", engine.gameObject.AddComponent<BoxCollider>());
        EngineHost.Send(lever.gameObject, "OnMouseDown");
        Assert.Equal(railB, engine.Container);

        var single = Lever(false);
        TrainControl_TrainInteraction_Lever_Trigger lockTrigger = Make<TrainControl_TrainInteraction_Lever_Trigger>("Trigger", ("leverScript", single.lever));
        GameObject passer = new GameObject("Passer");
        // An object without the Trolley tag does not lock the lever; the tagged trolley does, and
        // the later click is ignored.
        EngineHost.Send(lockTrigger.gameObject, "OnTriggerEnter", passer.AddComponent<BoxCollider>());
        single.engine.tag = "Trolley";
        EngineHost.Send(lockTrigger.gameObject, "OnTriggerEnter", single.engine.gameObject.AddComponent<BoxCollider>());
        EngineHost.Send(single.lever.gameObject, "OnMouseDown");
        Assert.NotEqual(single.railB, single.engine.Container);
    }

    [Fact]
    public void Progress_RepeatedOutcomeGivesNothingNew_InactionFollowsItsOwnUnlock()
    {
        InGameMasters_LevelFlowController flow = PlayStage(4);
        StageLoadInfo info = GM_SceneLoader.instance.GetStageInfo(4);
        // Redirects stage 4's inaction unlock to stage 9, so the next assertion can tell which
        // stage was opened.
        info.inaction_Unlocks = BootScene.Stages[9];
        // No action was marked, so this awards the inaction outcome and unlocks stage 9, not the
        // next stage.
        flow.GivePlayerPoints();
        Assert.True(GM_PlayerData.instance.savedData.stageData[4].inactionUnlocked);
        Assert.False(GM_PlayerData.instance.savedData.stageData[4].actionUnlocked);
        Assert.Equal(9, GM_PlayerData.instance.stagesJustUnlocked);
        Assert.False(GM_PlayerData.instance.GetIfStageIsUnlocked(5));

        // Sentinel value: a repeated outcome must not write stagesJustUnlocked.
        GM_PlayerData.instance.stagesJustUnlocked = -80085;
        flow.GivePlayerPoints();
        // Points stay at 1, so the repeat gives nothing new.
        Assert.Equal(1, GM_PlayerData.instance.savedData.points);
        Assert.Equal(-80085, GM_PlayerData.instance.stagesJustUnlocked);
        Assert.Equal(1, GM_PlayerData.instance.GetHowManyStagesHasBeaten());
        Assert.False(GM_PlayerData.instance.GetIfGameWasBeaten());
    }
}
