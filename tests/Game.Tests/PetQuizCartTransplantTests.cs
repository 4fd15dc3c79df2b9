/*
 * Drives four minigame stages end to end: a pet-raising device, a quiz ridden on rails, a timed
 * shopping cart and an organ-catching transplant. Each test builds its stage's objects in code,
 * steps frames and feeds input through EngineHost, then checks animator states, sounds, private
 * fields and saved stage data. Each region has a builder that wires the stage's components and
 * fills that region's instance fields. The region's input helpers read those fields, so the
 * builder must run before them. Static helpers make objects, UI parts, audio sources and box
 * colliders, and Fly stands in for physics trigger callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using UnityEngine.UI;
using Xunit;
using Grow = Petlover_StatesManager.TamaGrowStates;
using Tama = Petlover_StatesManager.TamaGameStates;

public class PetQuizCartTransplantTests : World
{
    /// <summary>
    /// One straight curve from (0,0) to (1,1). It is handed to every curve field, so eased motions
    /// advance in proportion to elapsed time.
    /// </summary>
    private static readonly AnimationCurve Linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    /// <summary>
    /// Reads a private field by name, so tests can check internal state that the components do not
    /// expose.
    /// </summary>
    private static T F<T>(object target, string field) => EngineHost.GetField<T>(target, field);

    /// <summary>
    /// Looks only at layer 0, so a state playing on any other animator layer reads as false.
    /// </summary>
    private static bool Is(Animator anim, string state) => anim.GetCurrentAnimatorStateInfo(0).IsName(state);

    /// <summary>
    /// True while the source that the player holds for this id is playing.
    /// </summary>
    private static bool Playing(Sound_SoundPlayer player, string id) => player.GetAudioSourve(id).isPlaying;

    /// <summary>
    /// Reads the live in-memory save. AssertHub instead reloads the save file, to prove the result
    /// was written.
    /// </summary>
    private static PlayerSavedData_StageData Stage(int stage) => GM_PlayerData.instance.savedData.stageData[stage];

    /// <summary>
    /// An object created inactive keeps the components added to it from starting until it is
    /// activated. Line relies on this.
    /// </summary>
    private static GameObject Go(string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// UI components such as Image and TextMeshProUGUI need a RectTransform, so the object is
    /// created with one.
    /// </summary>
    private static T UiPart<T>(string name) where T : Component => new GameObject(name, typeof(RectTransform)).AddComponent<T>();

    /// <summary>
    /// Calls make with indices 0 to n-1. For example, Many(6, i =&gt; i &lt; 3) gives three true
    /// followed by three false.
    /// </summary>
    private static T[] Many<T>(int n, System.Func<int, T> make) => Enumerable.Range(0, n).Select(make).ToArray();

    /// <summary>
    /// A bare transform on the ground plane (y 0), used as a target, anchor or reset point.
    /// </summary>
    private static Transform Point(float x, float z) => new GameObject("Point") { transform = { position = new Vector3(x, 0f, z) } }.transform;

    private static AudioSource Source(string name)
    {
        AudioSource source = Go(name).AddComponent<AudioSource>();
        // 441000 mono samples at 44100 Hz make a ten-second silent clip, so a sound started in a
        // test does not end during its checks.
        source.clip = AudioClip.Create(name, 441000, 1, 44100, false);
        return source;
    }

    /// <summary>
    /// The 2×2×2 box spans x±1 and z±1 around the given point. These are the bounds that Fly tests
    /// for overlap.
    /// </summary>
    private static T Box<T>(T c, float x, float z) where T : Component
    {
        c.transform.position = new Vector3(x, 0f, z);
        c.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        return c;
    }

    /// <summary>After the wait the hub has loaded, the stage saved as played with its fails.</summary>
    private static void AssertHub(float wait, int stage, int fails)
    {
        EngineHost.Run(wait);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
        // Reads from disk, not from GM_PlayerData, so this fails if the stage result was only held
        // in memory.
        PlayerSavedData_StageData saved = GM_SaveSystem.LoadSaveFile().stageData[stage];
        Assert.True(saved.wasStagePlayedOnceAtleast && saved.numberOfFails == fails);
    }

    /// <summary>A main camera looking down on the ground (layer 8): 20 pixels a unit, the origin mid-screen.</summary>
    private static void TopView()
    {
        Camera cam = Go("Main").AddComponent<Camera>();
        cam.tag = "MainCamera";
        // An orthographic size of 27 is half the view height in units: 1080 pixels over 54 units
        // gives 20 pixels per unit.
        cam.orthographic = true;
        cam.orthographicSize = 27f;
        // Pitching the camera 90° down makes world +x screen-right and world +z screen-up.
        // OnScreen depends on this.
        cam.transform.SetPositionAndRotation(new Vector3(0f, 50f, 0f), Quaternion.Euler(90f, 0f, 0f));
        // Layer 8 matches the groundMask (1 << 8) that the cart controller and patient mover are
        // given.
        BoxCollider ground = new GameObject("Ground") { layer = 8 }.AddComponent<BoxCollider>();
        ground.size = new Vector3(200f, 1f, 200f);
        // The centre is shifted down half a unit, so the ground's top face sits exactly at y 0.
        ground.center = new Vector3(0f, -0.5f, 0f);
    }

    /// <summary>
    /// Inverse of TopView on a 1920×1080 screen. For example, world z 20 maps to pixel y 540 + 400
    /// = 940, and z -8 maps to pixel y 380.
    /// </summary>
    private static Vector2 OnScreen(Vector3 p) => new Vector2(960f + 20f * p.x, 540f + 20f * p.z);

    /// <summary>Steps frames as the physics would: a mover and what it comes to overlap both get OnTriggerEnter once.</summary>
    private static void Fly(float seconds, params Collider[] movers)
    {
        // Each pair is keyed with the mover first and kept for the whole flight. Staying in
        // contact therefore fires once, not every frame.
        var touched = new HashSet<(Collider, Collider)>();
        // Roughly 60 steps per simulated second; 2.5 seconds gives about 150 frames.
        for (float t = 0f; t < seconds; t += 1f / 60f)
        {
            EngineHost.Step();
            // Movers that are disabled or inactive are skipped for that frame but can join later.
            // The organ colliders start disabled for this reason.
            foreach (Collider m in movers.Where(m => m.enabled && m.gameObject.activeInHierarchy))
            {
                // By default FindObjectsOfType returns only objects on active game objects, so
                // hidden colliders never count.
                foreach (Collider c in Object.FindObjectsOfType<Collider>())
                {
                    // Overlap uses axis-aligned bounds, not exact shapes. Touching boxes count as
                    // hits.
                    if (c == m || !c.enabled || !c.bounds.Intersects(m.bounds) || !touched.Add((m, c))) continue;
                    EngineHost.Send(c.gameObject, "OnTriggerEnter", m);
                    EngineHost.Send(m.gameObject, "OnTriggerEnter", c);
                }
            }
        }
    }

    #region Pet
    /// <summary>
    /// Filled by Pet, keyed by button id. Press throws KeyNotFoundException if Pet has not run.
    /// </summary>
    private readonly Dictionary<string, Petlove_Button> pad = new Dictionary<string, Petlove_Button>();

    /// <summary>
    /// Sends the mouse message straight to the button, with no raycast or screen position involved.
    /// </summary>
    private void Press(string button) => EngineHost.Send(pad[button].gameObject, "OnMouseDown");

    private static Petlove_UpdatePerState Tick(int grow, int energy, int hunger, int hygiene) => new Petlove_UpdatePerState
    { growIncreasePerTick = grow, energyDecreasePerTick = energy, hungerDecreasePerTick = hunger, hygineDecreasePerTick = hygiene };

    /// <summary>
    /// Enables the first `open` of the six menu entries for a grow state: 3 for the egg, 5 for the
    /// boy, all 6 once grown.
    /// </summary>
    private static Petlover_Tamagotchi_StatesAvailableOptions Unlocks(Grow state, int open) => new Petlover_Tamagotchi_StatesAvailableOptions
    { state = state, stats_lights_sleep_eat_wash_play_work = Many(6, i => i < open) };

    /// <summary>The device: pet, screens, six menu icons, three buttons; a tick a second.</summary>
    private Petlover_Manager Pet(params Petlove_UpdatePerState[] perGrowState)
    {
        // The flies and the stats screen start hidden. The six icons start active.
        var options = Make<Petlover_StatsAndOptions>("Options", ("trolleyAnim", Go("Pet").AddComponent<Animator>()), ("flies", Go("Flies", false)),
            ("gameplayScreen", Go("Gameplay")), ("options", Many(6, i => Go("Icon"))), ("statsScreen", Go("Stats", false)));
        var pet = Make<Petlover_Manager>("Manager", ("optionsAndStats", options),
            ("states", Make<Petlover_StatesManager>("States", ("availableOptions", new[] { Unlocks(Grow.Egg, 3), Unlocks(Grow.Boy, 5), Unlocks(Grow.Grown, 6) }))),
            ("levelUpdater", Make<Petlove_LevelUpdater>("Updater", ("tickDuration", 1f), ("updatePerlevel", perGrowState))),
            ("soundPlayer", Sounds("Rubber", "I_Open", "I_Select", "I_Error", "I_Close", "Start", "Grow", "Dead", "Work")));
        Petlover_Input input = Make<Petlover_Input>("Input");
        foreach (string id in new[] { "left", "center", "right" })
        {
            // All three buttons share one input and sit on a point at the origin. Each is told
            // apart only by its buttonID.
            pad[id] = Make<Petlove_Button>(id, ("input", input), ("buttonID", id), ("button", Point(0f, 0f)),
                ("mouse_Enter", Linear), ("mouse_Exit", Linear), ("mouse_Click", Linear));
        }
        return pet;
    }

    [Fact]
    public void Pet_GrowsUp_ThreePaidWorksWin_LeverOnlyEarly()
    {
        PlayStage(20);
        Petlover_Manager pet = Pet(Tick(10, 0, 0, 0), Tick(10, 0, 0, 0), Tick(0, 0, 0, 0));
        Animator anim = F<Animator>(pet.optionsAndStats, "trolleyAnim");
        GameObject[] icons = F<GameObject[]>(pet.optionsAndStats, "options");
        // One frame lets the components start before the first press.
        EngineHost.Step();
        Press("left");
        // The first left press starts the game. It plays the start, rubber and error sounds
        // together.
        Assert.True(Playing(pet.soundPlayer, "Start") && Playing(pet.soundPlayer, "Rubber") && Playing(pet.soundPlayer, "I_Error"));

        // Grow 14 + 10 tops out: the egg hatches, then the boy grows up over three ticks.
        EngineHost.Run(6.3f);
        Assert.True(pet.states.growState == Grow.Grown && Is(anim, "Grown_Idle"));

        // Work is the sixth icon; the lever pulls only in the first fifth of the wait, and pays alike.
        for (int work = 0; work < 3; work++)
        {
            // Each center press moves to the next icon, so six presses land on the sixth, the work
            // icon (index 5).
            for (int i = 0; i < 6; i++) Press("center");
            Assert.True(icons[5].activeSelf);
            Press("left");
            Assert.True(Is(anim, "Grown_Work") && !icons[5].activeSelf);
            // After 1.05 seconds of work the pet waits in Desition, the window the lever must hit.
            EngineHost.Run(1.05f);
            Assert.Equal(Tama.Desition, pet.states.gameState);
            // Only the first round pulls the lever (left). Rounds two and three let the window
            // pass.
            if (work == 0) Press("left");
            EngineHost.Run(0.3f);
            Press("center");
            // The animation shows whether the lever was pulled, but the money check below expects
            // the same pay either way.
            Assert.True(Is(anim, work == 0 ? "Grown_Action" : "Grown_NoAction"));
            EngineHost.Run(0.8f);
            // Money rises by 4 a round: 4, 8, then 12 after the third work.
            Assert.Equal(4 * (work + 1), pet.states.level_Money);
        }
        Assert.True(Is(anim, "Vicotory") && pet.states.gameState == Tama.StageEnded);
        Assert.Equal(11, pet.states.level_Hunger);
        // Winning sets the action ending and awards one point.
        Assert.True(Stage(20).actionUnlocked && GM_PlayerData.instance.savedData.points == 1);
        AssertHub(5.5f, 20, 0);
    }

    [Fact]
    public void Pet_OneEmptyNeedIsSurvived_TwoKill_FailCounted()
    {
        PlayStage(20);
        // One profile for every tick: energy −15, hunger −7, hygiene −11.
        Petlover_Manager pet = Pet(Tick(0, 15, 7, 11));
        Petlover_StatsAndOptions screens = pet.optionsAndStats;
        GameObject flies = F<GameObject>(screens, "flies");
        EngineHost.Run(1.2f);
        // After one tick from 14 each: 14−15 = −1, 14−7 = 7, 14−11 = 3. Only energy is empty.
        Assert.Equal(new[] { -1, 7, 3 }, new[] { pet.states.level_Energy, pet.states.level_Hunger, pet.states.level_Hygine });
        // The flies show the empty need, but the pet stays Idle.
        Assert.True(flies.activeSelf && pet.states.gameState == Tama.Idle);

        // The open menu does not stop the ticks; the death closes it and hides the flies.
        Press("center");
        // At these rates the second tick brings hunger to 0 and hygiene to −8, which the
        // assertions show ends in Dead.
        EngineHost.Run(1f);
        Assert.True(pet.states.gameState == Tama.Dead && Is(F<Animator>(screens, "trolleyAnim"), "Egg_Dead"));
        Assert.True(!F<GameObject[]>(screens, "options")[0].activeSelf && !flies.activeSelf);
        Press("right");
        // After death, right presses no longer close the menu, so no close sound plays.
        Assert.False(Playing(pet.soundPlayer, "I_Close"));
        EngineHost.Run(1f);
        // Neither ending unlocks on a death.
        Assert.True(pet.states.gameState == Tama.StageEnded && !Stage(20).actionUnlocked && !Stage(20).inactionUnlocked);
        AssertHub(5.5f, 20, 1);
    }
    #endregion

    #region Quiz
    /// <summary>
    /// Answer levers indexed like the options; lever i answers option i.
    /// </summary>
    private TrainControl_TrainInteraction_Lever[] levers;
    private SplineAnimate engine;
    private SplineContainer railB;
    private Sound_SoundPlayer loop;
    private TextMeshPro question;
    private BoxCollider trolley;

    // A sheet ends with a newline, as a saved text file does.
    private static TextAsset Sheet(string row) => new TextAsset("Id$Question$A$B$C$Right\n0$" + row + "\n");

    /// <summary>Three answer levers; gates: z 20 shows the quiz, rail A's end fails, rail B's (x 5) passes.</summary>
    private void Quiz(InGameMasters_LevelFlowController flow)
    {
        Trolley_MovementAnimation moving = F<Trolley_MovementAnimation>(flow, "trolley");
        engine = F<SplineAnimate>(moving, "trainEngine");
        // Rail B is offset to x 5. The good-answer gate at x 5 lies only on its end.
        railB = Rail("B", 5f);
        loop = Sounds("Loop");
        Transform start = Point(0f, 0f);
        QM_TrolleyPositionJumper jumper = Make<QM_TrolleyPositionJumper>("Jumper", ("trainEngine", engine), ("trolleyMovementAnimation", moving),
            ("soundPlayer", loop), ("railA", engine.Container), ("railB", railB), ("cameraFollow", CameraRig(engine.transform)),
            ("trolley_resetPosition", start), ("trolley_awnseredPosition", Point(0f, 60f)), ("camera_quizPosition", Point(0f, 40f)), ("camera_resetPosition", start));
        // The lever closures capture this variable and read it only when pulled. A pull before the
        // assignment below would throw NullReferenceException.
        QM_StageManager manager = null;
        levers = Many(3, i =>
        {
            UnityEvent pull = new UnityEvent();
            // Each closure captures its own lambda parameter i, so every lever sends a distinct
            // answer index.
            pull.AddListener(() => manager.PickAnAwnser(i));
            // Both lever positions are the start point, so lever motion does not affect the
            // checks.
            return Make<TrainControl_TrainInteraction_Lever>("Lever", ("actions", pull), ("onExit", new UnityEvent()), ("lever", Point(0f, 0f)),
                ("leverPositions", new[] { start, start }), ("source", Source("Lever")), ("moveLeverCurve", Linear), ("stuckLeverCurve", Linear));
        });
        question = Go("Question").AddComponent<TextMeshPro>();
        QM_QuizContainer container = Make<QM_QuizContainer>("Container", ("quiz", question),
            ("options", Many(3, i => Go("Option").AddComponent<TextMeshPro>())), ("blocker", Go("Blocker")), ("levers", levers),
            ("mathQuizzes", new[] { Sheet("2+2?$3$4$5$1"), Sheet("3*3?$9$6$3$0") }));
        manager = Make<QM_StageManager>("Manager", ("quizContainer", container), ("positionJumper", jumper), ("noJumpPoint", Point(0f, 50f)), ("trolley", engine.transform));
        // Gates: passing z 20 on rail A jumps to the quiz, rail A's end at z 90 fails, and rail
        // B's end at (5, 90) resets to the next question.
        foreach (var (x, z, gate) in new (float, float, UnityAction)[] { (0f, 20f, jumper.ChangeRail_JumpToTest), (0f, 90f, manager.FinishStage_BadEnding), (5f, 90f, manager.ResetStage_GoodAwnser) })
        {
            UnityEvent action = new UnityEvent();
            action.AddListener(gate);
            Box(Make<QM_TriggerActions>("Gate", ("actionToTrigger", action)), x, z);
        }
        // The trolley collider is added after the gates so the ride meets them in order.
        trolley = Trolley(engine.gameObject);
        EngineHost.Step();
    }

    /// <summary>
    /// Sends the click straight to the lever object.
    /// </summary>
    private void Answer(int lever) => EngineHost.Send(levers[lever].gameObject, "OnMouseDown");

    [Fact]
    public void Quiz_RightAnswersRideRailBToTheNextQuestion_LastWins()
    {
        Quiz(PlayStage(21));
        Assert.Equal("2+2?", question.text);
        Ride(2.5f, trolley);
        // The z 20 gate has been passed, and the camera now heads to the judging view.
        Assert.True(F<bool>(CameraFollow.instance, "goToJudgePosition"));

        // Before z 50 the answer jumps the trolley to z 60; a right one moves it onto rail B.
        Answer(1);
        // Answering before z 50 jumps to z 60. The right answer also moves the trolley across to
        // rail B, hence x 5.
        Assert.True(Vector3.Distance(new Vector3(5f, 0f, 60f), engine.transform.position) < 0.1f);
        Assert.True(engine.Container == railB && Playing(loop, "Loop"));
        Ride(3.5f, trolley);
        // Reaching rail B's end loads the second sheet and resets the trolley to the start.
        Assert.Equal("3*3?", question.text);
        // It keeps riding after the reset, so it is somewhere past z 0 but not yet at the z 20
        // gate.
        Assert.InRange(engine.transform.position.z, 0f, 15f);
        Assert.True(engine.transform.position.x == 0f && !Stage(21).actionUnlocked);

        Ride(2f, trolley);
        // For "3*3?" lever 0 is right.
        Answer(0);
        Assert.Equal(railB, engine.Container);
        Ride(3.5f, trolley);
        // A right answer on the last question wins, unlocks the action ending and gives one point.
        Assert.True(Stage(21).actionUnlocked && GM_PlayerData.instance.savedData.points == 1);
        AssertHub(2f, 21, 0);
    }

    [Fact]
    public void Quiz_WrongAnswerLocksTheOtherLevers_RailAFails()
    {
        Quiz(PlayStage(21));
        SplineContainer railA = engine.Container;
        Ride(2.5f, trolley);
        // Lever 2 is wrong for "2+2?". The trolley still jumps to z 60 but stays on rail A.
        Answer(2);
        // The wrong answer locks the other levers, so this right answer is ignored.
        Answer(1);
        Assert.Equal(railA, engine.Container);
        Assert.Equal(60f, engine.transform.position.z, 2);

        Ride(3.5f, trolley);
        // The end of rail A fails the stage, counts one fail and plays the lose sound.
        Assert.True(Stage(21).numberOfFails == 1 && !Stage(21).actionUnlocked && Playing(Sound_SoundPlayer.instance, "Lose"));
        AssertHub(3.5f, 21, 1);
    }
    #endregion

    #region Shopping cart
    private SC_StageManager shop;
    private SC_ShoppingCart_Groceries groceries;
    private SC_Shelf[] shelves;
    private SC_Register register;

    private static Language_SpecificLines Line(TextAsset source)
    {
        // Built inactive so that Language_SpecificLines starts only after its line and source are
        // set.
        GameObject go = Go("Line", false);
        go.AddComponent<TextMeshProUGUI>();
        Language_SpecificLines line = go.AddComponent<Language_SpecificLines>();
        // Lines start on row 1 of the results sheet. The shown text changes with the stage
        // outcome.
        EngineHost.SetField(line, "line", 1);
        EngineHost.SetField(line, "source", source);
        go.SetActive(true);
        return line;
    }

    /// <summary>The cart at the origin, shelves at z 3 to 12, a register for three at z 16, the exit at z -4.</summary>
    private void Shop(float seconds, float extraTime)
    {
        TopView();
        // Kept inactive while the agent and trolley collider are added, then activated together.
        GameObject cart = Go("Cart", false);
        NavMeshAgent agent = cart.AddComponent<NavMeshAgent>();
        trolley = Trolley(cart);
        cart.SetActive(true);
        AudioSource rolling = Source("Loop");
        // The rolling loop is already playing when the controller receives it.
        rolling.Play();
        // The ground mask matches TopView's layer 8. Walls use layer 9, where nothing here is
        // placed.
        var controller = Make<SC_ShoppingCart_Controller>("Controller", ("agent", agent), ("trolley", cart.transform), ("marker", Point(0f, 0f)),
            ("basket", Point(0f, 0f)), ("groundMask", (LayerMask)(1 << 8)), ("wallMask", (LayerMask)(1 << 9)), ("cam", Camera.main),
            ("anim", Go("CartAnim").AddComponent<Animator>()), ("savingCurve", Linear), ("loopSound", rolling), ("hitSound", Source("Hit")));
        groceries = Make<SC_ShoppingCart_Groceries>("Groceries", ("filter", Go("Goods").AddComponent<MeshFilter>()), ("groceriesMeshes", Many(4, i => new Mesh())), ("popUpCurve", Linear));
        // Rows are numbered id$text; Shown compares against these texts.
        TextAsset results = new TextAsset("0$Go\n1$You won\n2$Out of time\n3$Groceries bought");
        var countdown = Make<SC_Countdowner>("Countdown", ("anim", Go("Numbers").AddComponent<Animator>()), ("theLine", new[] { Line(results), Line(results) }));
        shop = Make<SC_StageManager>("Manager", ("timeInSeconds", seconds), ("extraTimeToGive", extraTime), ("timeShower", UiPart<TextMeshProUGUI>("Clock")), ("checks", new bool[1]),
            ("clocko", Go("Clock").AddComponent<RectTransform>()), ("timePopUp", Linear), ("theCart", controller), ("groceriesCart", groceries), ("countdown", countdown));
        Sound_SoundPlayer bump = Sounds("Hit", "Cart");
        // Shelves at z 3, 6, 9 and 12 (3 + 3i), each a 2-unit box on the cart's straight path.
        shelves = Many(4, i => Box(Make<SC_Shelf>("Shelf", ("shelf", Point(0f, 0f)), ("shakeCurve", Linear),
            ("mFilter", Go("Stock").AddComponent<MeshFilter>()), ("newMesh", new Mesh { name = "Empty" }), ("soundPlayer", bump)), 0f, 3f + 3f * i));
        var hud = Make<SC_RegisterHUD>("HUD", ("canvas", Ui("Canvas", null, ScreenCentre, new Vector2(1920f, 1080f))), ("recttoMove", Go("Bar").AddComponent<RectTransform>()),
            ("filler", UiPart<Image>("Fill")), ("extraTime", UiPart<TextMeshProUGUI>("Extra")), ("movement", Linear), ("alphare", Linear));
        // The register at z 16 needs three fills, so a full cart is three shelves' worth.
        register = Box(Make<SC_Register>("Register", ("fill_Needed", 3), ("register", Point(0f, 0f)), ("scaleCurve", Linear), ("hud", hud),
            ("soundPlayer", Sounds("Trolley", "Bell", "Purchase"))), 0f, 16f);
        // The exit box at z -4 sends a winning cart to its destiny point at z -10.
        Box(Make<SC_WinDetector>("Exit", ("destiny", Point(0f, -10f))), 0f, -4f);
        // Animation events reach the countdown through this bridge; CountdownEvent sends them by
        // name.
        Make<SC_Countdowner_Bridge>("Bridge", ("countdowner", countdown));
        EngineHost.Step();
    }

    private void Drive(float z, float seconds)
    {
        // Aims the mouse at world (0, z) so the cart drives straight along the z axis.
        EngineHost.SetMousePosition(OnScreen(new Vector3(0f, 0f, z)));
        Ride(seconds, trolley);
    }

    /// <summary>
    /// Invokes a countdown animation-event method by name, as the animator would at that frame.
    /// </summary>
    private static void CountdownEvent(string name) => EngineHost.Send(Object.FindObjectOfType<SC_Countdowner_Bridge>().gameObject, name);

    /// <summary>
    /// The second of the countdown's two lines is the one that shows the result.
    /// </summary>
    private string Shown() => F<Language_SpecificLines[]>(F<SC_Countdowner>(shop, "countdown"), "theLine")[1].GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void Cart_ShelvesFillTheCart_FullRegisterOpensTheExit_Win()
    {
        PlayStage(22);
        Shop(30f, 12f);
        Animator numbers = F<Animator>(F<SC_Countdowner>(shop, "countdown"), "anim");
        // A 30-second limit shows as "0:30" while the countdown animation plays.
        Assert.True(Is(numbers, "SC_Countdown_Count_Anim") && F<TextMeshProUGUI>(shop, "timeShower").text == "0:30");
        CountdownEvent("_A_CountdownEnded");
        // Ending the countdown starts play. Turning it off hides the numbers until the result
        // shows them again.
        CountdownEvent("_A_TurnOffCountdow");
        Assert.False(numbers.gameObject.activeSelf);

        // The exit does nothing while the register is empty.
        Drive(-8f, 3f);
        Assert.Equal(SC_StageManager.StageStates.InGame, shop.state);
        // The cart reaches or nearly reaches z -8, proving it drove through the exit.
        Assert.InRange(trolley.transform.position.z, -8f, -6.5f);

        // Three shelves fill the cart, the fourth stays stocked; the register takes all three.
        Drive(20f, 6f);
        // The cart is full after three shelves, so the fourth keeps its stock.
        Assert.Equal(new[] { true, true, true, false }, shelves.Select(s => F<MeshFilter>(s, "mFilter").sharedMesh?.name == "Empty"));
        Assert.Equal(0, groceries.groceriesLevels);
        // The register took three of three, so the bar is full (3/3 = 1).
        Assert.Equal(1f, F<Image>(F<SC_RegisterHUD>(register, "hud"), "filler").fillAmount);
        // The sale added the 12 seconds of extra time, taking the clock past 30.
        Assert.True(F<float>(shop, "timeInSeconds") > 30f && shop.CheckForGroceries());

        Drive(-8f, 6f);
        Assert.True(groceries.groceriesLevels == 1 && shop.state == SC_StageManager.StageStates.GameWon);
        Assert.True(numbers.gameObject.activeSelf && Is(numbers, "SC_Countdown_Win") && Shown() == "You won");
        SC_ShoppingCart_Controller cart = F<SC_ShoppingCart_Controller>(shop, "theCart");
        // The win moves the cart to the exit's destiny at z -10.
        Assert.Equal(-10f, trolley.transform.position.z, 3);
        Assert.True(Is(F<Animator>(cart, "anim"), "Hit") && F<AudioSource>(cart, "hitSound").isPlaying);
        Assert.True(Stage(22).actionUnlocked);
        AssertHub(2f, 22, 0);
    }

    [Theory]
    [InlineData(false, "Out of time")]
    [InlineData(true, "Groceries bought")]
    public void Cart_TimeRunsOut_FailSaysIfGroceriesWereBought(bool bought, string shown)
    {
        PlayStage(22);
        Shop(8f, 2f);
        // With the mouse on the cart's own position, the cart has nowhere to drive.
        EngineHost.SetMousePosition(OnScreen(Vector3.zero));
        CountdownEvent("_A_CountdownEnded");
        // Buying adds extra time, so the wait below reads the clock after the purchase.
        if (bought) Drive(20f, 6f);
        // Waits just past whatever time remains, so the clock runs out.
        EngineHost.Run(F<float>(shop, "timeInSeconds") + 0.1f);
        Assert.True(shop.state == SC_StageManager.StageStates.GameFailed && F<TextMeshProUGUI>(shop, "timeShower").text == "0:00");
        // The fail text depends on whether the register was filled.
        Assert.Equal(shown, Shown());
        Assert.True(Stage(22).numberOfFails == 1 && !Stage(22).actionUnlocked && Playing(Sound_SoundPlayer.instance, "Lose"));
        AssertHub(3.5f, 22, 1);
    }
    #endregion

    #region Organ transplant
    private TTC_HumanDonor donor;
    private TTC_HumanOrgan[] organs;
    private TTC_PatientWaiting[] patients;
    private Image[] icons;
    private Collider[] movers;

    /// <summary>The donor's bed on the rail at z 20, organs landing at x -6, z 10 to 30 (shuffled), patients (layer 10).</summary>
    private void Hospital(InGameMasters_LevelFlowController flow, Vector2 flight, params Vector3[] patientsAt)
    {
        // The trolley's spline rider; the camera follows it and its collider hits the donor.
        SplineAnimate rider = F<SplineAnimate>(F<Trolley_MovementAnimation>(flow, "trolley"), "trainEngine");
        CameraRig(rider.transform);
        TopView();
        patients = patientsAt.Select(at =>
        {
            MeshRenderer rendo = Go("Body").AddComponent<MeshRenderer>();
            // Two materials per patient renderer.
            rendo.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
            var p = Make<TTC_PatientWaiting>("Patient", ("anim", Go("Anim").AddComponent<Animator>()), ("rendo", rendo), ("crashOrigin", Point(at.x, at.z)),
                ("fullCube", Go("Stretcher")), ("human", Go("Human")), ("particles", Go("Blood").AddComponent<ParticleSystem>()),
                ("pieces", new[] { Go("Piece", false).AddComponent<Rigidbody>() }), ("sound", Sounds("Box", "Dead", "Hit")));
            // Tag "Human" and layer 10 match the mover's humanMask (1 << 10), so clicks can pick
            // patients up.
            p.gameObject.tag = "Human";
            p.gameObject.layer = 10;
            p.transform.position = at;
            BoxCollider box = p.gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(2f, 2f, 2f);
            // Centred one unit up, the box spans y 0 to 2 and stands on the ground.
            box.center = Vector3.up;
            EngineHost.SetField(p, "collision", box);
            return p;
        }).ToArray();
        Sound_SoundPlayer organSound = Sounds("Plug", "BloodDrop", "Splat");
        organs = Many(5, i =>
        {
            // Organ ids run 1 to 5. Every organ shares one sound player.
            var organ = Make<TTC_HumanOrgan>("Organ", ("organID", i + 1), ("airTimeTH", flight), ("particles", Go("Splat").AddComponent<ParticleSystem>()), ("soundPlayer", organSound));
            // The collider starts disabled, so Fly ignores organs until they are launched.
            organ.gameObject.AddComponent<BoxCollider>().enabled = false;
            organ.gameObject.AddComponent<Rigidbody>();
            Go("Mesh").AddComponent<MeshFilter>().transform.SetParent(organ.transform);
            return organ;
        });
        donor = Box(Make<TTC_HumanDonor>("Donor", ("crashOrigin", Point(0f, 20f)), ("fullCube", Go("Bed")), ("pieces", new[] { Go("Leg", false).AddComponent<Rigidbody>() }),
            ("markers", Many(5, i => Go("Marker").transform)), ("organs", organs),
            ("fallPositions", Many(5, i => Point(-6f, 10f + 5f * i))), ("parabolaCurve", Linear), ("sound", Sounds("Box", "Hit"))), 0f, 20f);
        EngineHost.SetField(donor, "collision", donor.GetComponent<Collider>());
        icons = Many(5, i => UiPart<Image>("Icon"));
        // Index 0 is the saved sprite and index 1 the lost one, checked by name below. Each organ
        // kind gets its own pair.
        Sprite[] Pair() => new[] { new Sprite { name = "Saved" }, new Sprite { name = "Lost" } };
        Make<TTC_Manager>("Manager", ("organs", icons), ("mover", Make<TTC_PatientMover>("Mover", ("humanMask", (LayerMask)(1 << 10)), ("groundMask", (LayerMask)(1 << 8)))),
            ("patients", patients), ("heart_Sprites", Pair()), ("lungs_Sprites", Pair()), ("liver_Sprites", Pair()), ("kidney_Sprites", Pair()),
            ("win", Linear), ("lose", Linear), ("trolleySound", Sounds("Loop")));
        // One frame lets everything start before the colliders are collected.
        EngineHost.Step();
        // Movers are the five organs plus the trolley, the only objects whose overlaps Fly
        // reports.
        movers = organs.Select(o => o.GetComponent<Collider>()).Append(Trolley(rider.gameObject)).ToArray();
    }

    [Fact]
    public void Transplant_DonorBroken_PatientsDraggedUnderMarkersGetAllOrgans_Win()
    {
        // A longer flight (6.5 to 9) and patients on the right at x 10, z 10 to 30.
        Hospital(PlayStage(24), new Vector2(6.5f, 9f), Many(5, i => new Vector3(10f, 0f, 10f + 5f * i)));
        Transform[] markers = F<Transform[]>(donor, "markers");
        // Before the crash, organs and markers are hidden.
        Assert.All(organs.Select(o => o.gameObject).Concat(markers.Select(m => m.gameObject)), o => Assert.False(o.activeSelf));

        Fly(2.5f, movers);
        // The trolley has hit the donor: organs are airborne above y 2 and the markers have
        // appeared.
        Assert.All(organs, o => Assert.True(o.gameObject.activeSelf && o.transform.position.y > 2f && markers[0].gameObject.activeSelf));
        Assert.True(!F<GameObject>(donor, "fullCube").activeSelf && F<bool>(CameraFollow.instance, "isShaking"));

        // A click picks a patient up, the held button drags it to a marker.
        for (int i = 0; i < 5; i++)
        {
            // Press on the patient to pick it up.
            EngineHost.SetMousePosition(OnScreen(patients[i].transform.position));
            EngineHost.SetMouseButton(0, true);
            EngineHost.Step();
            // Move while held; the patient follows to the marker's point.
            EngineHost.SetMousePosition(OnScreen(markers[i].position));
            EngineHost.Step();
            // Release drops the patient there.
            EngineHost.SetMouseButton(0, false);
            EngineHost.Step();
            // The patient now sits on its marker, within 0.01.
            Assert.True(Vector3.Distance(markers[i].position, patients[i].transform.position) < 0.01f);
        }

        Fly(9.5f, movers);
        // Every organ landed on a patient, so every icon shows Saved.
        Assert.All(icons, i => Assert.Equal("Saved", i.sprite.name));
        Assert.All(patients, p => Assert.True(p.savedAlready && Is(F<Animator>(p, "anim"), "Celebration_A")));
        Assert.True(Stage(24).actionUnlocked && GM_PlayerData.instance.savedData.points == 1);
        AssertHub(5.5f, 24, 0);
    }

    [Fact]
    public void Transplant_MissedOrgansFail_APatientOnTheTrackIsKilledToo()
    {
        // A short flight (3 to 3.5) and one patient standing on the track at z 80.
        Hospital(PlayStage(24), new Vector2(3f, 3.5f), new Vector3(0f, 0f, 80f));
        Fly(6f, movers);
        // With no patient under them, all organs hit the ground and every icon shows Lost.
        Assert.All(icons, i => Assert.Equal("Lost", i.sprite.name));
        Assert.All(organs, o => Assert.True(o.onGround && F<ParticleSystem>(o, "particles").isPlaying));
        // The missed organs already count the stage's single fail.
        Assert.Equal(1, Stage(24).numberOfFails);

        // The trolley rides on and strikes the patient at z 80.
        Fly(2.5f, movers);
        TTC_PatientWaiting hit = patients[0];
        // The hit patient breaks apart: the body hides and its pieces appear.
        Assert.True(!F<GameObject>(hit, "human").activeSelf && F<Rigidbody[]>(hit, "pieces")[0].gameObject.activeSelf);
        Assert.True(F<ParticleSystem>(hit, "particles").isPlaying && Playing(F<Sound_SoundPlayer>(hit, "sound"), "Dead"));
        // The kill adds no second fail, and neither ending unlocks.
        Assert.True(Stage(24).numberOfFails == 1 && !Stage(24).actionUnlocked && !Stage(24).inactionUnlocked);
        AssertHub(2.5f, 24, 1);
    }
    #endregion
}
