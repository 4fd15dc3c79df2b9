/*
 * Plays four stages through the engine host and checks each one ends in a win or in a fail. Each
 * test first builds the objects the stage's managers need, using private fields set before the
 * objects wake. It then steps or runs simulated time, sends mouse and trigger messages, and
 * asserts on component state, saved stage data and the active scene. Join fills the shared
 * trolley, engine and body fields, so the stage 14, 16 and 17 tests call it before any Ride or
 * rail check. Every variant checks that the hub scene becomes active.
 */
using System.Linq;
using Steamworks;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using UnityEngine.UI;
using Xunit;

public class ShellSisyphusRailsLoopTests : World
{
    /// <summary>
    /// Set by Join and used by the stage 14, 16 and 17 tests; the stage 15 test never calls Join
    /// and leaves all three unset.
    /// </summary>
    private Trolley_MovementAnimation trolley;
    private SplineAnimate engine;
    private BoxCollider body;

    #region Helpers
    // Plays the stage; its trolley's rail plays once, as in the stage scenes.
    private void Join(int stage)
    {
        trolley = Get<Trolley_MovementAnimation>(PlayStage(stage), "trolley");
        engine = Get<SplineAnimate>(trolley, "trainEngine");
        // Single-pass playback, so the trolley runs a rail to its last knot and does not restart
        // it while a test is riding.
        engine.Loop = SplineAnimate.LoopMode.Once;
        body = Trolley(trolley.gameObject);
    }

    // Adds the component with its fields set before it wakes.
    private static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        // Unity runs Awake and OnEnable on an inactive object only once it is activated.
        // Deactivating first lets the reflected field writes land before either runs. The object
        // is always left active, even if it started inactive.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        foreach (var (field, value) in fields) EngineHost.SetField(c, field, value);
        go.SetActive(true);
        return c;
    }

    private static T Get<T>(object target, string field) => EngineHost.GetField<T>(target, field);

    private static BoxCollider Box(GameObject go, float x, float z, float width = 2f)
    {
        // The collider's default centre is zero, so it sits on the object's position. For example,
        // Box(wall, 0, 60) covers x -1 to 1 and z 59 to 61.
        go.transform.position = new Vector3(x, 0f, z);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, 2f, 2f);
        return box;
    }

    private static SplineContainer Track(float x0, float z0, float x1, float z1)
    {
        // The knots are local to a new object at the origin, and their tangents are left at their
        // defaults; the tests treat each track as a straight run from (x0, z0) to (x1, z1).
        SplineContainer rail = new GameObject("Rail").AddComponent<SplineContainer>();
        rail.Spline.Add(new BezierKnot(new float3(x0, 0f, z0)));
        rail.Spline.Add(new BezierKnot(new float3(x1, 0f, z1)));
        return rail;
    }

    private static MeshRenderer Outlined(GameObject go)
    {
        MeshRenderer rendo = go.AddComponent<MeshRenderer>();
        // The renderer gets two material slots, both made with a null shader.
        rendo.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
        return rendo;
    }

    private static UnityEvent Calls(params UnityAction[] calls)
    {
        UnityEvent e = new UnityEvent();
        foreach (UnityAction call in calls) e.AddListener(call);
        return e;
    }

    private static Animator Anim() => new GameObject("Anim").AddComponent<Animator>();
    private static ParticleSystem Fx() => new GameObject("Fx").AddComponent<ParticleSystem>();
    /// <summary>
    /// 441000 samples at 44100 Hz is ten seconds of mono audio, so a sound started from this clip
    /// is still playing when it is checked a few seconds later.
    /// </summary>
    private static AudioClip Clip(string id) => AudioClip.Create(id, 441000, 1, 44100, false);
    /// <summary>
    /// Finds the player's source for a clip id through GetAudioSourve and reports whether that
    /// source is playing right now.
    /// </summary>
    private static bool Playing(Sound_SoundPlayer player, string id) => player.GetAudioSourve(id).isPlaying;
    private static PlayerSavedData_StageData Stage(int stage) => GM_PlayerData.instance.savedData.stageData[stage];
    private static void AtHub() => Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);

    private static AudioSource Source()
    {
        AudioSource source = new GameObject("Source").AddComponent<AudioSource>();
        source.clip = Clip("Clip");
        return source;
    }

    private static BloodDrop_Launcher Blood() => Make<BloodDrop_Launcher>("Blood", ("powa", new Vector2(5f, 10f)),
        ("waves", new[] { new BloodDrop_Waves { rbs = new[] { new GameObject("Drop").AddComponent<Rigidbody>() } } }));

    /// <summary>
    /// The actions event calls the given callbacks in the order passed. The rail changers use
    /// multiUse false and are clicked once; the loop lever uses true and is clicked many times.
    /// </summary>
    private static TrainControl_TrainInteraction_Lever PullLever(bool multiUse, params UnityAction[] calls) => Make<TrainControl_TrainInteraction_Lever>("Lever",
        ("multiUse", multiUse), ("actions", Calls(calls)), ("onHover", new UnityEvent()), ("onExit", new UnityEvent()), ("lever", new GameObject("Handle").transform),
        ("leverPositions", new[] { new GameObject("A").transform, new GameObject("B").transform }), ("source", Source()), ("moveLeverCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)));
    #endregion

    #region Cat in the shell
    // One round at x: three shells on slots at z 0, the cat under the middle one, an exit rail through each.
    private static CatInTheShell_ShellGameContainer ShellGame(float x, bool camerasOn)
    {
        // Shells and slots share this order, so index 1, the shell at x, is the only one with
        // gotTheCat set.
        float[] xs = { x + 4f, x, x - 4f };
        // Slots start at the origin; each is placed inside the shell query, which runs only when
        // its ToArray is reached.
        Transform[] slots = xs.Select(sx => new GameObject("Slot").transform).ToArray();
        CatInTheShell_Shell[] shells = xs.Select((sx, i) =>
        {
            GameObject go = new GameObject("Shell");
            slots[i].position = new Vector3(sx, 0f, 0f);
            return Add<CatInTheShell_Shell>(go, ("gotTheCat", i == 1), ("rendo", Outlined(go)), ("col", Box(go, sx, 0f)));
        }).ToArray();
        // The explosive shell's crash origin is slot 0, the slot at x + 4; the test later expects
        // the explosive shell at the picked shell's position instead.
        var dealer = Make<CatInTheShell_ShellDealer>("Dealer", ("shells", shells), ("positions", slots), ("flipIterations", 3),
            ("explosiveShell", Make<CatInTheShell_ExplosiveShell>("Boom", ("crashOrigin", slots[0]), ("pieces", new[] { new GameObject("Piece").AddComponent<Rigidbody>() }))),
            ("fakeCats", new[] { new GameObject("FakeCat") }), ("collitionCat", Make<CatInTheShell_Cat>("Cat", ("anim", Anim()), ("sound_player", Sounds("Cry")))),
            ("moveSpeed", 2f), ("sound", Sounds("Place", "Drag", "Hit", "Break", "Cat")), ("curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f))));
        // A width of 14 centred on x spans x - 7 to x + 7, which crosses all three exit rails at x
        // - 4, x and x + 4 where they pass z 60.
        Box(new GameObject("End").AddComponent<CatInTheShell_EndTrigger>().gameObject, x, 60f, 14f);
        GameObject cameras = new GameObject("Cameras");
        // Only the first game's camera object starts active; the end of the test expects the
        // second game's to be the one left on.
        cameras.SetActive(camerasOn);
        // The start rail runs at x + 10 from z -100 to -50. Each exit rail runs from z -30 to 70
        // through one slot, so it passes its shell at z 0 and the end trigger at z 60.
        return Make<CatInTheShell_ShellGameContainer>("Game", ("cameraSystem", cameras), ("dealer", dealer), ("railStart", Track(x + 10f, -100f, x + 10f, -50f)),
            ("rails_LeftToRight", xs.Select(rx => Track(rx, -30f, rx, 70f)).ToArray()));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CatInTheShell_EmptyShellsWin_TheCatLoses(bool catInLastRound)
    {
        Join(14);
        // Camera.main finds cameras by this tag, and the rig's camera must be reachable that way.
        Get<Transform>(CameraRig(trolley.transform), "cameraTrans").gameObject.tag = "MainCamera";
        var hint = Make<TextMeshProUGUI>("LeverText");
        var arrow = Make<Image>("Arrow");
        var hud = Make<LeverHud_Shower>("LeverHud", ("leverText", hint), ("canvas", arrow.rectTransform), ("recttoMove", arrow.rectTransform),
            ("target", trolley.transform), ("arrowAnim", new AnimationCurve()));
        CatInTheShell_ShellGameContainer[] games = { ShellGame(0f, true), ShellGame(20f, false) };
        Make<CatInTheShell_StageManager>("Manager", ("trolleyEngine", trolley), ("allShellGames", games), ("leverShower", hud));
        // One frame so every Start runs before the rounds are timed.
        EngineHost.Step();

        for (int round = 0; round < 2; round++)
        {
            var game = games[round];
            var shells = game.dealer.shells;
            // Until the dealer has finished, the shells are not clickable.
            Assert.False(shells[0].GetComponent<Collider>().enabled);
            // 14.5 s covers the trolley stopping, the hint fading, the shells landing and the
            // shuffle.
            EngineHost.Run(14.5f);
            // The trolley stopped, the lever hint faded, the shells landed and were shuffled; now they take clicks.
            Assert.Equal(CatInTheShell_ShellGameContainer.ContainerStates.WaitForPlayerToChoose, game.state);
            Assert.Equal(0f, hint.color.a);
            Assert.All(shells, s => Assert.True(s.transform.position.y == 0f && s.GetComponent<Collider>().enabled));

            bool pickCat = round == 1 && catInLastRound;
            // With pickCat false, First returns the first shell in the array without the cat,
            // which is shells[0].
            var pick = shells.First(s => s.gotTheCat == pickCat);
            // Saved before the click hides the shell, so the explosive shell can be matched to
            // this spot.
            Vector3 at = pick.transform.position;
            EngineHost.Send(pick.gameObject, "OnMouseDown");
            // When the pick is empty, this second click on the cat's shell must not change the
            // chosen rail, as the next check shows.
            EngineHost.Send(shells.Single(s => s.gotTheCat).gameObject, "OnMouseDown");
            // The exit rail is chosen by the slot the shell ended in after the shuffle, not by its
            // index in the array.
            Assert.Same(game.rails_LeftToRight[pick.shellIndexAfterDeal], engine.Container);

            Ride(9.2f, body);
            var cat = Get<CatInTheShell_Cat>(game.dealer, "collitionCat");
            Assert.False(pick.gameObject.activeSelf);
            Assert.Equal(at, game.dealer.explosiveShell.transform.position);
            // The cat shows only when its shell was picked; an empty pick goes straight on to the
            // next round.
            Assert.Equal(pickCat, cat.gameObject.activeSelf);
            if (!pickCat) continue;
            Assert.Equal("Run", Get<Animator>(cat, "anim").CurrentStateName);
            // While running, the cat has moved more than 40 units away from the shell's spot
            // within the 9.2 s ride.
            Assert.True(Vector3.Distance(at, cat.transform.position) > 40f);
            Assert.True(Playing(Sound_SoundPlayer.instance, "Lose"));
        }
        Assert.True(!games[0].cameraSystem.activeSelf && games[1].cameraSystem.activeSelf);
        // A single cat pick in the last round fails the stage: no action unlock and one recorded
        // fail. Otherwise the stage is won.
        Assert.Equal(!catInLastRound, Stage(14).actionUnlocked);
        Assert.Equal(catInLastRound ? 1 : 0, Stage(14).numberOfFails);
        // Shortly after the result, the stage returns to the hub within 3.1 s.
        EngineHost.Run(3.1f);
        AtHub();
    }
    #endregion

    #region Sisyphus
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Sisyphus_KeepingTheMetersUpWins_LettingStrengthRunOutFails(bool play)
    {
        // Stage 15 has no trolley rail ride, so PlayStage is called without Join.
        PlayStage(15);
        RectTransform canvas = Ui("Hud", null, ScreenCentre, new Vector2(1920f, 1080f));
        // A backdrop behind the buttons, which the pointer reaches through them.
        Ui("Backdrop", canvas, Vector2.zero, new Vector2(1920f, 1080f)).gameObject.AddComponent<Image>();
        // Each rect is 100 by 100 and placed by its offset from the canvas centre.
        RectTransform At(float x, float y) => Ui("Rect", canvas, new Vector2(x, y), new Vector2(100f, 100f));
        Image Img() => At(0f, 0f).gameObject.AddComponent<Image>();
        // For power, balance and breathing in turn, this adds an indicator, a warning, a container
        // and two positions at x -1200 and -800. The canvas's left edge is at -960, so the first
        // position lies outside it and the second inside.
        var meters = Make<HG_HUD_Feedback>("HUD", new[] { "power", "balance", "breathing" }.SelectMany(m => new (string, object)[] { (m + "Indicator", Img()),
            (m + "Warning", Img()), (m + "Container", At(0f, 0f)), (m + "Positions", new[] { At(-1200f, 0f), At(-800f, 0f) }) }).Concat(new (string, object)[] {
            ("movementCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)), ("movementDuration", 0.5f), ("progressIndicator", Img()), ("balanceBoarders", new[] { At(-100f, 0f), At(100f, 0f) }) }).ToArray());
        // Strength starts at 10, rises by 3 per press and falls by 2; the bot below presses when
        // it drops under 6.
        var v = Make<HG_Values_Manager>("Values", ("_Strenght", 10f), ("strenght_Add", 3f), ("strenght_Substract", 2f), ("breathing_Speed", 1f));
        var hg = Make<HG_Manager>("Manager", ("multiplier", 30f), ("trolleyMovement", 1f));
        // Strength, breathe in and out, lean left and right.
        UnityAction[] presses = { v.Action_Strenght, () => v.Action_Breathing(1), () => v.Action_Breathing(-1), () => v.Action_Balance(-1), () => v.Action_Balance(1) };
        // Buttons sit in a row at y -400 and x -800, -600, -400, -200 and 0. Their indices match
        // the presses above, so buttons[3] leans left and buttons[2] breathes out.
        HG_Button[] buttons = presses.Select((press, i) =>
        {
            RectTransform rect = At(-800f + 200f * i, -400f);
            return Add<HG_Button>(rect.gameObject, ("button", rect.gameObject.AddComponent<Image>()), ("actionWhenPress", Calls(press)));
        }).ToArray();
        // Clicks reach the buttons through this canvas's graphic raycaster; the backdrop image
        // behind them catches clicks that miss.
        Make<HG_Input>("Input", ("canvas", canvas), ("raycaster", canvas.gameObject.AddComponent<GraphicRaycaster>()));
        Animator anim = Anim();
        Sound_SoundPlayer voice = Sounds("Cry", "Splat", "Die");
        MeshRenderer figure = new GameObject("Body").AddComponent<MeshRenderer>();
        var feedback = Make<HG_FeedbackMaster>("Feedback", ("scroller", Make<HG_Feedback_LevelScroller>("Scroller", ("scroller", new GameObject("Ground").transform), ("station", new GameObject("Station").transform))),
            ("sisyphus", Make<HG_Feedback_Sisyphus>("Figure", ("anim", anim), ("sisyphusRenderer", figure), ("particles", Fx()), ("blood", Blood()), ("soundPlayer", voice))),
            ("trolley", Make<HG_Feedback_Trolley>("Cart", ("trolley", new GameObject("Cart").transform), ("anim", Anim()), ("source", Source()))),
            ("popUps", Make<HG_PopUpManager>("PopUps", ("spamWindows", new HG_SpamWindow[0]), ("spots", new HG_PopUpSpot[0]))), ("cam", Make<Camera_HandheldSimulator>("Cam")), ("people", new[] { Source(), Source() }), ("splat", Source()), ("ps", Fx()));
        var events = Make<HG_TrolleyBridge>("Events");

        // The player pushes when strength is low, and leans and breathes against each drift.
        while (play && hg.state < HG_Manager.StageStates.StageWon && EngineHost.FrameCount < 3000)
        {
            // Each target is the opposite of the current drift. For example, _Balance 0.3 gives
            // side -1, so button 3 leans left; _Breathing -0.2 gives breath 1, so button 1
            // breathes in.
            int side = v._Balance > 0f ? -1 : 1, breath = v._Breathing > 0f ? -1 : 1;
            Component press = null;
            // Priority is strength first, then balance, then breathing, and at most one button is
            // clicked per pass.
            if (v._doStrenght && v._Strenght < 6f) press = buttons[0];
            else if (v._doBalance && Get<int>(v, "_inputDirection") != side) press = buttons[side < 0 ? 3 : 4];
            else if (v._doBreath && Get<int>(v, "breathing_multiplier") != breath) press = buttons[breath > 0 ? 1 : 2];
            // A pass with nothing to press just advances one frame.
            if (press == null) EngineHost.Step();
            else EngineHost.Click(press.transform.position);
        }
        if (play)
        {
            Assert.Equal(HG_Manager.StageStates.StageWon, hg.state);
            EngineHost.Run(4f);
            // After 4 s the figure's animation has played to its end.
            Assert.Equal(1f, anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
            EngineHost.Send(events.gameObject, "Feedback_KillHumans");
            Assert.True(Get<AudioSource[]>(feedback, "people").All(p => p.isPlaying) && Get<ParticleSystem>(feedback, "ps").isPlaying);
        }
        else
        {
            // With no presses, strength drains until the power warning shows within 5 s.
            EngineHost.Run(5f);
            Assert.True(Get<Image>(meters, "powerWarning").gameObject.activeSelf);
            // Failure is allowed up to 120 more frames to arrive.
            for (int i = 0; i < 120 && hg.state != HG_Manager.StageStates.StageFailed; i++) EngineHost.Step();
            Assert.Equal(HG_Manager.StageStates.StageFailed, hg.state);
            Assert.True(anim.CurrentStateName == "Fail" && Playing(voice, "Cry"));
            EngineHost.Send(events.gameObject, "Feedback_Lose");
            Assert.False(figure.enabled || anim.enabled);
            // The lose feedback hides the figure and swaps the cry for the death sound.
            Assert.True(Playing(voice, "Die") && !Playing(voice, "Cry"));
            EngineHost.Run(4f);
        }
        // Meters are put away and no meter can fail any more.
        Assert.False(v._doStrenght || v._doBreath || v._doBalance || Get<Image>(meters, "powerWarning").gameObject.activeSelf);
        // The outcome is not saved at once; the unlock appears within the next 1.1 s, and only for
        // a win.
        Assert.False(Stage(15).actionUnlocked);
        EngineHost.Run(1.1f);
        Assert.Equal(play, Stage(15).actionUnlocked);
        Assert.Equal(play ? 0 : 1, Stage(15).numberOfFails);
        EngineHost.Run(3f);
        AtHub();
    }
    #endregion

    #region Rail switching
    // A transition rail between parallel rails, its trigger at the first knot, and its lever.
    private static TrainControl_TrainInteraction_Lever Changer(int to, float x0, float z0, float x1, float z1)
    {
        // The changer carries the trigger box at the rail's first knot, with a rail child that
        // holds an outlined mesh.
        GameObject go = new GameObject("Changer"), rail = new GameObject("Rail"), mesh = new GameObject("Mesh");
        Box(go, x0, z0);
        rail.transform.SetParent(go.transform);
        mesh.transform.SetParent(rail.transform);
        Outlined(mesh);
        // The int is cast to the manager's rail enum; the changers here use 0 and 1.
        var changer = Add<KindaYourProblem_RailChanger>(go, ("railToJumpTo", (KindaYourProblem_LevelManager.RailToJumpToo)to), ("splineContainer", Track(x0, z0, x1, z1)));
        var lever = PullLever(false, changer.SetRailAsActive);
        // The lever is parented under its changer, so the last-track component can hold the back
        // lever by reference.
        lever.transform.SetParent(go.transform);
        return lever;
    }

    // Rails at x -5, 0, 5; a wall on the centre one at z 60, a person on the left at z 50; left at z 20, back at z 75.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RailSwitching_TheLeverDodgesTheWall_LeftAloneTheTrolleyExplodes(bool pull)
    {
        // The stage's own rail becomes the centre entry of the manager's three rails below.
        Join(16);
        CameraRig(trolley.transform);
        GameObject score = new GameObject("Score"), exit = new GameObject("Exit");
        // The score giver at z 97 comes before the return trigger at z 99 on the same centre line.
        Add<LevelSelect_GiveScoreForStage>(score, ("type", 1));
        Box(score, 0f, 97f);
        Box(exit, 0f, 99f).gameObject.AddComponent<LevelSelect_ReturnToLevelSelectTrigger>();
        var counter = Make<TextMeshProUGUI>("Counter");
        var manager = Make<KindaYourProblem_LevelManager>("Manager", ("trolley", trolley), ("counter", counter),
            ("rails_LeftCenterRight", new[] { Track(-5f, 0f, -5f, 100f), engine.Container, Track(5f, 0f, 5f, 100f) }), ("levelEnders", new[] { score, exit }));
        // The explosion comes after the manager, whose Start hides it before the explosion's own Start.
        GameObject blast = new GameObject("Explosion");
        blast.AddComponent<AudioSource>().clip = Clip("Boom");
        var boom = Add<KindaYourProblem_TrolleyExplotion>(blast, ("pieces", new[] { new GameObject("Piece").AddComponent<Rigidbody>() }),
            ("boomOrigin", blast.transform), ("force", new Vector2(50f, 60f)), ("boom", Fx()), ("boomAccents", Fx()), ("smoke", Fx()));
        // Set after both exist, because the explosion had to be created after the manager.
        EngineHost.SetField(manager, "trolleyExplotion", boom);
        // Switches from the centre at z 20 to the left rail at z 40; the second changer leads back
        // from the left at z 75 to the centre at z 90.
        var toLeft = Changer(0, 0f, 20f, -5f, 40f);
        var back = Changer(1, -5f, 75f, 0f, 90f);
        GameObject last = new GameObject("LastTrack"), human = new GameObject("Human"), wall = new GameObject("Wall");
        Add<KindaYourProblem_ActivataLastTrack>(last, ("anim", Anim()), ("curve", new AnimationCurve()), ("lever", back));
        // This box at (-5, 65) on the left rail sits before the back changer at z 75 and holds its
        // lever.
        Box(last, -5f, 65f);
        var voices = Add<Humna_Voices>(human, ("personalities", new[] { new Human_VoicesPersonalities { name = "A", scared = Clip("Scared"), death = Clip("Death") } }));
        Add<Human_TiedHuman>(human, ("collision", Box(human, -5f, 50f)), ("mesh", new GameObject("Mesh")), ("anim", Anim()), ("animNames", new[] { "Idle" }),
            ("bloodSplat", Fx()), ("bloodEffect", Blood()), ("voices", voices), ("sound", Sounds("Splat")), ("actionToInvoke", Calls(manager.ReducePeopleCounter)));
        // The wall at z 60 on the centre rail is reached only if the trolley stays in the middle.
        Box(wall, 0f, 60f).gameObject.AddComponent<KindaYourProblem_TriggerCollition>();
        EngineHost.Step();
        // One frame lets the manager show the starting count of five.
        Assert.Equal("x 5", counter.text);

        if (pull)
        {
            EngineHost.Send(toLeft.gameObject, "OnMouseDown");
            // After 3 s the trolley has passed the changer trigger at z 20.
            Ride(3f, body);
            // Past the knot at z 20: on the transition rail, a quarter faster.
            Assert.Equal(1.25f, trolley.Speed);
            Ride(2f, body);
            // By about 5 s the trolley is on the left rail, and the person at z 50 has been hit.
            Assert.Equal(-5f, trolley.transform.position.x, 2);
            Assert.Equal("x 4", counter.text);
            Ride(3.7f, body);
            Assert.Equal(0f, trolley.transform.position.x, 2);
            // The score box has not been reached at this point; it unlocks the action within the
            // following second.
            Assert.False(Stage(16).actionUnlocked);
            Ride(1f, body);
            Assert.True(Stage(16).actionUnlocked);
            // The one person on the left rail is the only kill.
            Assert.Equal(1, GM_PlayerData.instance.savedData.killCount);
        }
        else
        {
            // 6.5 s on the centre rail reaches the wall at z 60.
            Ride(6.5f, body);
            Assert.False(trolley.gameObject.activeSelf);
            Assert.Equal(trolley.transform.position, boom.transform.position);
            Assert.True(boom.GetComponent<AudioSource>().isPlaying && Get<ParticleSystem>(boom, "smoke").isPlaying);
            // Both level enders are switched off, so the score and return boxes further on cannot
            // fire.
            Assert.False(score.activeSelf || exit.activeSelf);
            Assert.Equal(1, Stage(16).numberOfFails);
            EngineHost.Run(3f);
            Assert.True(Playing(Sound_SoundPlayer.instance, "Lose"));
            // The lose sound plays 3 s after the crash, and neither outcome is unlocked 2 s after
            // that.
            EngineHost.Run(2f);
            Assert.False(Stage(16).actionUnlocked || Stage(16).inactionUnlocked);
        }
        AtHub();
    }
    #endregion

    #region Loop eternal
    // The entry rail runs into the loop at z 100; the lever flips the trolley and feeds the auto-clicker check.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LoopEternal_ExitScoresTheLoopTime_AutoClicksWarnThenBan(bool autoClick)
    {
        Join(17);
        var continuer = Make<LoopEternal_RailContinuer>("Continuer", ("toContinueMovement", trolley), ("trainEngine", engine), ("railB", Track(0f, 100f, 0f, 200f)));
        // When the trolley stops at the end of the entry rail, it is moved onto rail B, which runs
        // from z 100 to 200.
        Get<UnityEvent>(trolley, "actionToTriggerOnStop").AddListener(continuer.ContinueTrainMovement);
        GameObject exit = new GameObject("Exit"), start = new GameObject("Start"), warning = new GameObject("Warning"), clickState = new GameObject("Click");
        var stage = Add<LoopEternal_StageFlow>(exit, ("timeDisplayer", Make<TextMeshPro>("Clock")), ("trigger", Box(exit, 50f, 0f)));
        // The start box at z 103 sits just past rail B's first knot.
        var controller = Add<LoopEternal_TrolleyController>(start, ("col", Box(start, 0f, 103f)), ("trolleyMovement", trolley), ("stageFlow", stage));
        var warner = Make<LoopEternal_Warning>("Warner", ("warning", warning), ("clickState", clickState),
            ("warningText", Make<TextMeshProUGUI>("Text")), ("warningSource", new TextAsset("0$Auto clicker$Detected")));
        // The warning and ban callbacks come from the detector; a ban ends the stage early.
        var detector = Make<LoopEternal_ClickerDetector>("Detector", ("triggerWhenWarning", Calls(warner.ShowMessage)), ("triggerWhenBan", Calls(stage.SetPrematuralyStageExit)));
        var lever = PullLever(true, controller.ChangeTrainDirection, detector.ClickTriggered);
        // A board with no slots has nothing to fill before the hub.
        Make<Steam_LeaderboardDisplayer_Diegetic>("Board", ("displayers", new LeaderbardDisplayerSlot_Diegetic[0]));
        Ride(10.5f, body);
        Assert.Equal(GM_GameDirector.GameState.LoopEternal, GM_GameDirector.instance.gameState);
        // Saved so the long loop run can be shown not to add to play time.
        float played = GM_PlayerData.instance.savedData.gameTime;
        void Clicks(int n)
        {
            for (int i = 0; i < n; i++)
            {
                EngineHost.Send(lever.gameObject, "OnMouseDown");
                // A quarter second per click means four clicks per second.
                EngineHost.Run(0.25f);
            }
        }

        if (autoClick)
        {
            // Nine clicks in 2.25 s raise the warning and pause time.
            Clicks(9);
            Assert.True(warning.activeSelf && !clickState.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            // Only after 8 s can the warning be clicked away.
            EngineHost.Run(7.5f);
            // At 7.5 s the warning cannot yet be dismissed; at 8 s a click at the centre of the
            // screen closes it and restores time.
            Assert.False(clickState.activeSelf);
            EngineHost.Run(0.5f);
            EngineHost.Click(ScreenCentre);
            Assert.False(warning.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            // A second burst after the warning ends in a ban and a return to the hub with nothing
            // unlocked.
            Clicks(9);
            EngineHost.Run(3f);
            AtHub();
            Assert.False(Stage(17).actionUnlocked || Stage(17).inactionUnlocked);
            return;
        }
        Clicks(1);
        EngineHost.Run(6f);
        // A single click has reversed the trolley, which runs at -3 after 6 s.
        Assert.Equal(-3f, trolley.Speed);
        // Five minutes on the loop: clock and achievement; play time is not counted.
        EngineHost.Run(295f, 0.25f);
        // The runs since the click total 0.25 + 6 + 295 = 301.25 s, which matches the clock's
        // 00:05:01 in whole seconds.
        Assert.Equal("00:05:01", Get<TextMeshPro>(stage, "timeDisplayer").text);
        SteamUserStats.GetAchievement("ACH_ABSURDISM", out bool absurdism);
        Assert.True(absurdism);
        Assert.Equal(played, GM_PlayerData.instance.savedData.gameTime);
        // A trigger message from the trolley's collider on the exit box unlocks the action.
        EngineHost.Send(stage.gameObject, "OnTriggerEnter", body);
        Assert.True(Stage(17).actionUnlocked);
        EngineHost.Run(3.1f);
        AtHub();
        // Back at the hub, a board with one slot shows the score as #1 for Player, with the time
        // written in minutes and seconds.
        var slot = new LeaderbardDisplayerSlot_Diegetic { rank = Make<TextMeshPro>("Rank"), name = Make<TextMeshPro>("Name"), time = Make<TextMeshPro>("Time") };
        Make<Steam_LeaderboardDisplayer_Diegetic>("Board", ("displayers", new[] { slot }));
        EngineHost.Run(1.2f);
        Assert.Equal(new[] { "#1", "Player", "5:01" }, new[] { slot.rank.text, slot.name.text, slot.time.text });
    }
    #endregion
}
