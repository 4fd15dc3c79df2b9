/*
 * Plays four stages end to end: an on-rails shooter, a tram that picks up and drops off riders, a
 * taxi stage and a find-the-trolley stage. Each test enters a stage by number and builds a small
 * scene, with private fields set by name through Set. It then advances time with Go or
 * EngineHost.Run and injects mouse input. It checks HUD text, state enums, playing sounds and
 * saved stage data, and ends at the stage-selection scene. Go adds a hand-rolled physics step for
 * the tram and taxi tests, using the per-test fields mover, body and inside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Do = AG_Manager.AG_ActionToDo;
using Line = ANR_Manager.StationsNames;
using Cab = CTaxi_StageManager.TaxiStageStates;

/// <summary>
/// xUnit creates a new instance for each test, so mover, body and inside start null or empty every
/// time and only the tests that set them get movement and trigger messages from Go.
/// </summary>
public class ShooterTramTaxiFindTests : World
{
    #region Helpers

    /// <summary>
    /// A straight ramp from (0,0) to (1,1), shared by every component that asks for a curve, so
    /// eased motions run at a constant rate: half the duration gives half the value.
    /// </summary>
    private static readonly AnimationCurve Lin = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    /// <summary>
    /// The collider whose overlaps Go turns into OnTriggerEnter messages; the shooter and find
    /// tests leave it null, so Go only steps frames for them.
    /// </summary>
    private Collider mover;
    /// <summary>
    /// When set, Go moves this body itself each frame instead of relying on a physics simulation.
    /// </summary>
    private Rigidbody body;
    /// <summary>
    /// Colliders overlapping the mover as of the last frame; one gets OnTriggerEnter only on the
    /// frame it is added, and it is removed when it stops overlapping or is disabled, so leaving
    /// and coming back sends the message again.
    /// </summary>
    private readonly HashSet<Collider> inside = new HashSet<Collider>();

    /// <summary>Steps frames as the physics would: the body rolls by its flat velocity; a trigger the mover enters gets OnTriggerEnter.</summary>
    private void Go(float seconds, Func<bool> until = null)
    {
        // t grows by 1/60 per frame, so Go(1f) runs about 60 frames; until is checked before each
        // frame, so stepping stops as soon as it holds and no frame runs if it already holds.
        for (float t = 0f; t < seconds && (until == null || !until()); t += 1f / 60f)
        {
            // The engine frame runs first, so the position change below and the trigger scan see
            // whatever the components did this frame.
            EngineHost.Step();
            if (body != null)
            {
                // The vertical part of the velocity is dropped every frame so the body keeps its
                // height; for example (0, 3, 10) becomes (0, 0, 10) and the body moves 10/60 ≈
                // 0.167 in z this frame.
                body.velocity = Vector3.Scale(body.velocity, new Vector3(1f, 0f, 1f));
                body.transform.position += body.velocity / 60f;
            }
            // With no mover an empty array is scanned; otherwise every collider in the scene is
            // checked against the mover's world bounds each frame.
            foreach (Collider c in mover == null ? new Collider[0] : Object.FindObjectsOfType<Collider>())
            {
                // The mover never triggers itself, and a disabled collider counts as not
                // overlapping, so enabling it later while overlapping sends a fresh
                // OnTriggerEnter.
                if (c == mover || !c.enabled || !c.bounds.Intersects(mover.bounds)) inside.Remove(c);
                else if (inside.Add(c)) EngineHost.Send(c.gameObject, "OnTriggerEnter", mover);
            }
        }
    }

    /// <summary>
    /// Applies each name and value pair in order and returns the same target, so the call can sit
    /// inside a larger expression; a name given twice ends with the later value.
    /// </summary>
    private static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) EngineHost.SetField(target, field, value);
        return target;
    }

    // A text in the game's format: the row of the language, its first cell dropped.
    private static TextAsset Txt(params string[] cells) => new TextAsset("0$" + string.Join("$", cells));

    /// <summary>
    /// Each call makes its own GameObject, so every marker, spot and placeholder transform is
    /// distinct.
    /// </summary>
    private static Transform At(float x = 0f, float y = 0f, float z = 0f)
    {
        Transform t = new GameObject("Point").transform;
        t.position = new Vector3(x, y, z);
        return t;
    }

    private static AudioSource Src() => new GameObject("Source").AddComponent<AudioSource>();
    private static Animator Anim() => new GameObject("Anim").AddComponent<Animator>();
    /// <summary>
    /// n separate text objects, so each HUD slot can be read on its own by index.
    /// </summary>
    private static TextMeshProUGUI[] Texts(int n) => Enumerable.Range(0, n).Select(i => Make<TextMeshProUGUI>("Text")).ToArray();
    /// <summary>
    /// Looks the source up by the same id the Sounds helper was given, such as "Hit" or "Cry".
    /// </summary>
    private static bool Playing(Sound_SoundPlayer player, string id) => player.GetAudioSourve(id).isPlaying;
    /// <summary>
    /// Indexes the saved data by stage number: 10 is the shooter, 11 the tram, 12 the taxi and 29
    /// the find stage.
    /// </summary>
    private static PlayerSavedData_StageData Stage(int stage) => GM_PlayerData.instance.savedData.stageData[stage];
    private static void AssertHub() => Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
    // A scrolling display shows the message turned by some letters.
    private static bool Shows(TMP_Text display, string message) => display.text.Length == message.Length && (message + message).Contains(display.text);

    #endregion

    #region On-rails shooter (AG)

    /// <summary>
    /// Holds the objects the shooter tests read back after ShooterScene wires them into the
    /// components.
    /// </summary>
    private class Shooter
    {
        public AG_Manager manager;
        public Sound_SoundPlayer sounds, babySounds;
        public Image pointer, portrait;
        /// <summary>
        /// hud slots as ShooterScene assigns them: 0 health, 1 score, 2 ammo, 3 to 5 labels, 6
        /// leave prompt, 7 final score, 8 global score; scores is the ten-row score screen and
        /// entry is rank, name and score of the board row.
        /// </summary>
        public TextMeshProUGUI[] hud = Texts(9), scores = Texts(10), entry = Texts(3);
        /// <summary>
        /// The door's moving slab; the first shooter test expects it at local z 4 once the walk and
        /// door have played.
        /// </summary>
        public Transform slab = At();
        /// <summary>
        /// The boss collider, created disabled; the first shooter test expects it enabled once the
        /// soldier is dead.
        /// </summary>
        public BoxCollider baby;
    }

    /// <summary>Walk, door, a one-soldier battle 10 ahead of the camera, the boss 20 ahead; HUD, score screen and board.</summary>
    private static Shooter ShooterScene(int health)
    {
        // The ids given here are the ones Playing looks up later: "Hit" and "Dead" on the player,
        // "Cry" on the boss.
        Shooter s = new Shooter { portrait = Make<Image>("Portrait"), sounds = Sounds("Intro_A", "Intro_B", "Dead", "Hit"), babySounds = Sounds("Baby", "Fall", "Cry") };
        // Tagged so Camera.main resolves to it; it sits at the origin looking along +z.
        new GameObject("Main").AddComponent<Camera>().tag = "MainCamera";
        RectTransform canvas = Ui("Canvas", null, ScreenCentre, new Vector2(1920f, 1080f));
        s.pointer = Ui("Pointer", canvas, Vector2.zero, new Vector2(32f, 32f)).gameObject.AddComponent<Image>();
        // Starts fully transparent; the tests expect alpha 1 a few frames after start and 0 again
        // after a win or a loss.
        s.pointer.color = Color.clear;
        AG_KillText kill = Make<AG_KillText>("Kill", ("mov", Lin), ("alpha", Lin));
        // The kill-text template is deactivated after its rect and text fields are set; the first
        // test finds a kill text showing "Nice!", the single cell of killTexts_Language.
        Set(kill, ("rect", kill.transform), ("text", kill.gameObject.AddComponent<TextMeshProUGUI>())).gameObject.SetActive(false);
        AG_HUD hud = Make<AG_HUD>("HUD", ("health_Percent", s.hud[0]), ("score_Value", s.hud[1]), ("ammo_Value", s.hud[2]), ("damage", new GameObject("Damage")),
            ("portrait", s.portrait), ("normalPortraits", new[] { new Sprite() }), ("damagedPortraits", new Sprite[0]), ("dead", new[] { new Sprite() }),
            ("hud_language", Txt("Floor", "Score", "Health")), ("floor_Text", s.hud[3]), ("score_Text", s.hud[4]), ("health_Text", s.hud[5]),
            ("killTexts_Language", Txt("Nice!")), ("canvas", canvas), ("killTextTemplate", kill));

        // The walker rides the rail named "Start"; AG_PlayerMovement is added to the same object
        // and given the walker as its engine.
        SplineAnimate walker = Engine(Rail("Start", 0f));
        AG_PlayerMovement player = Set(walker.gameObject.AddComponent<AG_PlayerMovement>(), ("walkingEngine", walker), ("walkSpeed", 10f),
            ("soundo", Sounds("Loop")), ("eyes", At()), ("blood", At()));
        walker.gameObject.SetActive(true);
        // The walk path runs straight along z from -10 to 0.
        SplineContainer path = new GameObject("Path").AddComponent<SplineContainer>();
        path.Spline.Add(new BezierKnot(new float3(0f, 0f, -10f)));
        path.Spline.Add(new BezierKnot(float3.zero));
        AG_Door door = Make<AG_Door>("Door", ("door", s.slab), ("moveCurve", Lin), ("source", Src()));

        // One soldier for the battle, with one cover spot at z 10 in the Down setup.
        AG_Battle battle = Make<AG_Battle>("Battle", ("ammountOfSoldiers", 1));
        AG_Battle_Positions spot = new GameObject("Spot").AddComponent<AG_Battle_Positions>();
        spot.transform.SetParent(battle.transform);
        (spot.setup, spot.isAvalable, spot.positions) = (AG_Soldier.Setup.Down, true, new[] { At(0f, 0f, 10f) });
        // The template soldier is inactive, so scene searches that skip inactive objects only find
        // spawned copies.
        GameObject soldier = new GameObject("Soldier") { tag = "Human" };
        soldier.SetActive(false);
        // The soldier spot, the optional kit and the boss lie on the z axis at 10, 15 and 20, so
        // the centre clicks in the first test line up with them in that order.
        soldier.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        AG_Soldier template = Set(soldier.AddComponent<AG_Soldier>(), ("rendo", soldier.AddComponent<MeshRenderer>()), ("anim", soldier.AddComponent<Animator>()),
            ("flash", new GameObject("Flash")), ("soundPlayer", Sounds("Reload", "Shot", "Die", "Fall", "Blood")), ("shoot_Cadence", 5f), ("waitBeforeShoot", 0.2f));
        // The hit point on the soldier points back to the template.
        Set(soldier.AddComponent<AG_SoldierHitPoint>(), ("soldier", template));
        Make<AG_SoldierSpawner>("Spawner", ("soldierTemplate", template));

        GameObject boss = new GameObject("Baby") { tag = "Human" };
        boss.transform.position = new Vector3(0f, 0f, 20f);
        (s.baby = boss.AddComponent<BoxCollider>()).enabled = false;
        AG_Baby baby = Make<AG_Baby>("Boss", ("cols", s.baby), ("anim", Anim()), ("baby", boss.transform), ("positions", new[] { At(0f, 0f, 20f) }), ("soundPlayer", s.babySounds));
        // The hit point's type field is private and its enum type is not named here, so its type
        // is read by reflection and Enum.ToObject turns 1 into a value of that enum.
        FieldInfo type = typeof(AG_SoldierHitPoint).GetField("type", BindingFlags.Instance | BindingFlags.NonPublic);
        Set(boss.AddComponent<AG_SoldierHitPoint>(), ("type", Enum.ToObject(type.FieldType, 1)), ("baby", baby));

        GameObject hole = new GameObject("Hole"), blood = new GameObject("BloodFx");
        // The bullet-hole and blood objects start inactive.
        hole.SetActive(false);
        blood.SetActive(false);
        // LayerMask -1 has every bit set, so the gun's mask includes every layer.
        Make<AG_ShootSystem>("Gun", ("layermask", (LayerMask)(-1)), ("hole", hole), ("ps", blood.AddComponent<ParticleSystem>()), ("soundPlayer", Sounds("Reload", "Shot", "Shell")));
        // Eight label cells for the score screen, read through Txt, which puts a "0" cell in front
        // of them.
        Make<AG_ScoreManager>("Scores", ("babySoundPlayer", s.babySounds), ("coverer", Make<Image>("Coverer")), ("soundSource", Src()),
            ("loadNShow", new AudioClip[2]), ("finalScoreText", s.hud[7]), ("globalScoreText", s.hud[8]), ("leaveText", s.hud[6]), ("scoreText", s.scores),
            ("textSource", Txt("Final", "Stage", "Speed", "Health", "No items", "Total", "Global", "Click to leave")));
        // A single board row; the first test expects it to read "#1", "Player" and the final
        // total.
        AG_LeaderBoardEntry row = Make<AG_LeaderBoardEntry>("Entry");
        (row.rank, row.playersName, row.score) = (s.entry[0], s.entry[1], s.entry[2]);
        Make<AG_LeaderboardManager>("Board", ("waitIndicator", new GameObject("Wait")), ("entriesShowers", new[] { row }));

        // Builds one action with its kind and the one field that kind reads; the manager receives
        // walk, door, battle and boss in that order.
        AG_Action Act(Do what, string field, object value) => Make<AG_Action>("Action", ("action", what), (field, value));
        // Starting health comes from the parameter: 100 survives the soldier's shot and 5 does
        // not.
        s.manager = Make<AG_Manager>("AG", ("actions", new[] { Act(Do.Walk, "walkPath", path), Act(Do.Door, "door", door),
            Act(Do.Battle, "battle", battle), Act(Do.Boss, "baby", baby) }),
            ("player_CurrentHealth", health), ("player", player), ("hud", hud), ("soundPlayer", s.sounds), ("pointer", s.pointer), ("canvas", canvas));
        // Centre-screen mouse, so the pointer and every later Click(ScreenCentre) aim straight
        // down +z.
        EngineHost.SetMousePosition(ScreenCentre);
        return s;
    }

    // Waits for the soldier, which comes out of cover and fires once.
    private AG_Soldier SoldierOut()
    {
        // FindObjectOfType skips inactive objects, so the inactive template never matches and the
        // loop waits up to 4 s for a spawned soldier.
        AG_Soldier soldier = null;
        Go(4f, () => (soldier = Object.FindObjectOfType<AG_Soldier>()) != null);
        // A fixed 1.35 s after the spawn is the time the tests allow for the soldier to leave
        // cover and fire.
        EngineHost.Run(1.35f);
        return soldier;
    }

    // A healing kit shot between the soldier and the boss takes 1000 off the no-item bonus.
    [Theory, InlineData(false), InlineData(true)]
    public void Shooter_ShootTheSoldierAndTheBoss_ScoreScreenBoardThenTheHub(bool kit)
    {
        // Stage 10 is the shooter stage; its saved data is checked at the end.
        PlayStage(10);
        Shooter s = ShooterScene(100);
        // The kit sits at z 15, between the soldier and the boss, tagged "Item".
        if (kit) At(0f, 0f, 15f).gameObject.AddComponent<AG_Item>().gameObject.AddComponent<BoxCollider>().tag = "Item";
        // Three frames are enough for the pointer to become visible.
        EngineHost.Step(3);
        Assert.Equal(1f, s.pointer.color.a);
        AG_Soldier soldier = SoldierOut();
        Assert.Equal(4f, s.slab.localPosition.z, 3);
        // One soldier shot takes 5 health: 100 becomes "95%".
        Assert.True(s.hud[0].text == "95%" && Playing(s.sounds, "Hit"));

        EngineHost.Click(ScreenCentre);
        // One kill: score 50 shown in six digits, ammo down to 7, kill count 1.
        Assert.Equal(("000050", "7", 1), (s.hud[1].text, s.hud[2].text, GM_PlayerData.instance.savedData.killCount));
        Assert.Contains(Object.FindObjectsOfType<AG_KillText>(), k => EngineHost.GetField<TextMeshProUGUI>(k, "text").text == "Nice!");
        EngineHost.Run(2.7f);
        // The dead soldier is moved to y 666 and the boss becomes hittable.
        Assert.True(soldier.transform.position.y == 666f && s.baby.enabled);
        // With the kit present, the first click hits it at z 15 and the next one reaches the boss.
        if (kit) EngineHost.Click(ScreenCentre);
        EngineHost.Click(ScreenCentre);
        // The boss adds 500: 50 + 500 = 550.
        Assert.Equal("000550", s.hud[1].text);
        EngineHost.Run(1.2f);
        Assert.Equal((AG_Manager.GameStates.Win, 0f), (s.manager.state, s.pointer.color.a));
        // Steamworks' GetAchievement reports whether ACH_ARGUE is unlocked; the test expects it
        // unlocked only when the kit was not shot.
        Steamworks.SteamUserStats.GetAchievement("ACH_ARGUE", out bool noHealing);
        Assert.True(noHealing != kit && Playing(s.babySounds, "Cry"));

        EngineHost.Run(14f);
        // The speed row depends on elapsed time, so it is read back and only bounded.
        int speed = int.Parse(s.scores[3].text);
        Assert.InRange(speed, 1050, 1100);
        int bonus = kit ? 5000 : 6000;
        // Rows 1, 5, 7 and 9 are stage score, health, no-item bonus and total; without the kit and
        // with a speed of 1075 the total is 550 + 1075 + 9750 + 6000 = 17375.
        Assert.Equal(new[] { "550", "9750", bonus.ToString(), (550 + speed + 9750 + bonus).ToString() }, new[] { 1, 5, 7, 9 }.Select(i => s.scores[i].text));
        // The single board row shows rank 1, name "Player" and the same total as row 9.
        Assert.Equal(new[] { "#1", "Player", s.scores[9].text }, s.entry.Select(t => t.text));
        Assert.True(s.scores.All(t => t.gameObject.activeSelf) && s.hud[6].gameObject.activeSelf && Stage(10).actionUnlocked);
        // A click on the finished score screen leaves, and one second later the hub is active.
        EngineHost.Click(ScreenCentre);
        EngineHost.Run(1f);
        AssertHub();
    }

    [Fact]
    public void Shooter_TheLastHitKills_PityThenTheHub()
    {
        PlayStage(10);
        // Health 5 means the soldier's single shot ends the run: state Lose and health "0%".
        Shooter s = ShooterScene(5);
        SoldierOut();
        Assert.Equal((AG_Manager.GameStates.Lose, "0%"), (s.manager.state, s.hud[0].text));
        Assert.True(Playing(s.sounds, "Dead"));
        // A hit on the dead player changes nothing: the stage still fails once.
        s.manager.DamagePlayer();
        // After 5 s the portrait shows the first "dead" sprite, the pointer is hidden and the
        // global player plays "Lose".
        EngineHost.Run(5f);
        Assert.Equal(EngineHost.GetField<Sprite[]>(Object.FindObjectOfType<AG_HUD>(), "dead")[0], s.portrait.sprite);
        Assert.True(s.pointer.color.a == 0f && Playing(Sound_SoundPlayer.instance, "Lose"));
        // Exactly one failure is recorded and neither unlock is granted, even after the extra
        // DamagePlayer call.
        Assert.Equal((1, false, false), (Stage(10).numberOfFails, Stage(10).actionUnlocked, Stage(10).inactionUnlocked));
        // 5 s plus 3.1 s after the loss the hub is loaded.
        EngineHost.Run(3.1f);
        AssertHub();
    }

    #endregion

    #region Tram passengers (ANR)

    /// <summary>
    /// The mesh is shown only for a rider waiting on a platform; a rider already aboard starts
    /// hidden.
    /// </summary>
    private static ANR_Passenger Rider(Line to, bool onPlatform)
    {
        GameObject mesh = new GameObject("Mesh");
        mesh.SetActive(onPlatform);
        return Make<ANR_Passenger>("Passenger", ("whereHeWannaGo", to), ("mesh", mesh), ("anim", Anim()));
    }

    /// <summary>
    /// Two standing spots at x 4, at z and z + 2; the platform collider is 6 by 4 by 12 around the
    /// station, so it covers z - 6 to z + 6: 24 to 36 for the station at 30.
    /// </summary>
    private static ANR_Stations Station(Line name, float z, params ANR_Passenger[] waiting)
    {
        ANR_StationPositions[] spots = { At(4f, 0f, z).gameObject.AddComponent<ANR_StationPositions>(), At(4f, 0f, z + 2f).gameObject.AddComponent<ANR_StationPositions>() };
        ANR_Stations station = Make<ANR_Stations>("Station", ("station", name), ("positions", spots), ("passengers", waiting));
        station.transform.position = new Vector3(0f, 0f, z);
        BoxCollider platform = station.gameObject.AddComponent<BoxCollider>();
        platform.size = new Vector3(6f, 4f, 12f);
        return Set(station, ("col", platform));
    }

    // Grabs the lever and drags the mouse up (forward) or down for a second.
    private void Pull(ANR_LeverController lever, float dy)
    {
        // Press at (960, 500), hold, and move the mouse by dy; Go is used so trigger overlaps keep
        // being tracked while the lever is held.
        EngineHost.SetMousePosition(new Vector2(960f, 500f));
        EngineHost.Send(lever.gameObject, "OnMouseDown");
        EngineHost.SetMouseButton(0, true);
        EngineHost.SetMousePosition(new Vector2(960f, 500f + dy));
        Go(1f);
        EngineHost.SetMouseButton(0, false);
        // The 0.1 s after release lets the lever settle before the next check.
        Go(0.1f);
    }

    [Fact]
    public void Tram_StopAtStations_RidersLeaveAndBoard_AllDeliveredWins()
    {
        PlayStage(11);
        SplineAnimate engine = Engine(Rail("Line", 0f));
        engine.gameObject.SetActive(true);
        // The tram's rail engine is also the trigger mover, so station platforms get
        // OnTriggerEnter from Go.
        mover = Trolley(engine.gameObject);
        MeshRenderer handle = new GameObject("LeverMesh").AddComponent<MeshRenderer>();
        // The handle renderer is given two material slots.
        handle.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
        ANR_LeverController lever = Make<ANR_LeverController>("Lever", ("lever", At()), ("leverPositions", new[] { At(), At() }), ("rendo", handle));
        ANR_TrolleyMoventAndFeedback drive = Make<ANR_TrolleyMoventAndFeedback>("Drive", ("leverController", lever), ("engine", engine), ("maxSpeed", 1f),
            ("speedSmooth", 0.1f), ("camMovement", At()), ("meterLever", At()), ("meterLeverPositions", new[] { At(), At() }), ("meterSpeed", At()),
            ("meterSpeedPositions", new[] { At(), At() }), ("pineAnim", Anim()), ("smooth", 0.1f), ("engineSound", Src()), ("breakSound", Src()));
        Set(lever, ("trolley", drive));
        // Three seats with only seat 0 taken at start, its renderer enabled to match; that is the
        // seat the boarding rider takes later.
        ANR_PersonDisplayer[] seats = Enumerable.Range(0, 3).Select(i => Make<ANR_PersonDisplayer>("Seat", ("personThere", i == 0))).ToArray();
        foreach (ANR_PersonDisplayer seat in seats) (seat.rendo = seat.gameObject.AddComponent<SpriteRenderer>()).enabled = seat.personThere;
        TextMeshPro display = Make<TextMeshPro>("Display");
        // The ids given here are the ones the tram test checks: "Arrive" when nearing a station
        // and "Open" when stopped.
        Sound_SoundPlayer sounds = Sounds("Arrive", "Open", "Close", "Exit", "Out", "Enter", "In");
        Make<ANR_DiegeticFeedbackController>("Cockpit", ("trolleyReference", engine.transform), ("trolleyHud", At()), ("sits", seats), ("textDisplay", display),
            ("displayTextSource", Txt("Welcome", "Doors open", "Doors close", "Do your job", "Congrats")), ("soundPlayer", sounds),
            ("stationsTextSource", Txt("Rand Alley", "Kierkegaards", "Taylor Mills", "Heidegger St", "Hypatia", "Arendt")));
        // One rider aboard for Kierkegaards (z 30), one waiting there for Heidegger St (z 70).
        ANR_Passenger rider = Rider(Line.Kierkegaards, false), waiting = Rider(Line.HeideggerSt, true);
        // Two 6 by 4 by 1 boxes at z 2 and 5 for the Kierkegaards enter check.
        Transform boxA = At(0f, 0f, 2f), boxB = At(0f, 0f, 5f);
        boxA.localScale = boxB.localScale = new Vector3(6f, 4f, 1f);
        Make<NR_StationEnterCheck>("EnterCheck", ("station", Line.Kierkegaards), ("boxARef", boxA), ("boxBRef", boxB));
        ANR_Manager manager = Make<ANR_Manager>("ANR", ("trolleyPos", engine.transform), ("lever", lever), ("trolley", drive), ("allPassengers", new[] { rider, waiting }),
            ("stations", new[] { Station(Line.Kierkegaards, 30f, waiting), Station(Line.HeideggerSt, 70f) }),
            ("passengersInTrolley", new List<ANR_Passenger> { rider }));
        EngineHost.Step(2);
        // Two frames in, the manager is in Drive and the display scrolls "Welcome".
        Assert.Equal(ANR_Manager.StageStates.Drive, manager.stateState);
        Assert.True(Shows(display, "Welcome"));

        Pull(lever, 100f);
        // A 100-pixel upward drag takes the lever to its full forward position 1.
        Assert.Equal(1f, lever.leverPosition);
        // z 25 is inside the Kierkegaards platform (24 to 36), where the display switches to the
        // station name.
        Go(4f, () => engine.transform.position.z >= 25f);
        Assert.True(Shows(display, "Kierkegaards") && Playing(sounds, "Arrive"));
        Pull(lever, -100f);
        float stop = engine.transform.position.z;
        // The stop must lie on the platform, z 24 to 36.
        Assert.InRange(stop, 24f, 36f);
        Assert.Equal((ANR_Manager.StageStates.WaitToDisembark, ANR_LeverController.LeverStates.Waiting), (manager.stateState, lever.state));
        Assert.True(Playing(sounds, "Open"));
        EngineHost.Run(3.5f);
        // After 3.5 s the rider has left: seat 0 is empty, sit is -1, and the waiting rider is
        // still on the platform.
        Assert.Equal((false, -1, true), (seats[0].rendo.enabled, rider.sit, waiting.mesh.activeSelf));
        EngineHost.Run(6f);
        // After 6 s more the waiting rider sits in seat 0 and its platform mesh is hidden.
        Assert.Equal((false, 0, true), (waiting.mesh.activeSelf, waiting.sit, seats[0].rendo.enabled));
        // Boarding ends back in Drive with the lever Idle, and the tram has not moved from the
        // stop.
        Assert.Equal((ANR_Manager.StageStates.Drive, ANR_LeverController.LeverStates.Idle, stop), (manager.stateState, lever.state, engine.transform.position.z));
        // One rider still has to reach Heidegger St, so the stage is not yet unlocked.
        Assert.True(Shows(display, "Doors close") && !Stage(11).actionUnlocked);

        Pull(lever, 100f);
        // z 65 is inside the Heidegger St platform at 70 (64 to 76).
        Go(6f, () => engine.transform.position.z >= 65f);
        Pull(lever, -100f);
        EngineHost.Run(4.5f);
        Assert.False(seats[0].rendo.enabled);
        // With the last rider delivered the display shows "Congrats" and stage 11 is unlocked.
        Assert.True(Shows(display, "Congrats") && Stage(11).actionUnlocked);
        EngineHost.Run(4.5f);
        AssertHub();
    }

    #endregion

    #region Taxi (CTaxi)

    private class Taxi
    {
        public CTaxi_StageManager stage;
        public CTaxi_HumanWaiting caller;
        public GameObject victim;
        public Camera cam;
        public Transform seat;
        /// <summary>
        /// Two direction arrows; the taxi test expects the first shown while driving the caller and
        /// both hidden after the drop-off.
        /// </summary>
        public GameObject[] arrows = { new GameObject("Arrow"), new GameObject("Arrow") };
        /// <summary>
        /// Slot counts are 4 time texts, 5 people texts, 8 money texts, 2 dilemma texts and 2
        /// win/lose texts; the taxi test reads them back concatenated or by index.
        /// </summary>
        public TextMeshProUGUI[] time = Texts(4), people = Texts(5), money = Texts(8), dilemma = Texts(2), winLose = Texts(2);
    }

    /// <summary>The taxi at the origin facing +z under a camera looking down; a caller at z 20 whose target stands at z 45.</summary>
    private Taxi TaxiScene(float time)
    {
        PlayStage(12);
        Taxi t = new Taxi { cam = new GameObject("Main").AddComponent<Camera>() };
        t.cam.tag = "MainCamera";
        // 100 above z 30 and pitched 90°, so the camera looks straight down with +x right and +z
        // up on screen.
        t.cam.transform.SetPositionAndRotation(new Vector3(0f, 100f, 30f), Quaternion.Euler(90f, 0f, 0f));
        // A flat 400 by 400 ground on layer 8, the only layer in the input's groundMask 1 << 8.
        new GameObject("Ground") { layer = 8 }.AddComponent<BoxCollider>().size = new Vector3(400f, 0f, 400f);
        GameObject car = new GameObject("Taxi");
        car.transform.position = new Vector3(0f, 0.5f, 0f);
        // The car is both the trigger mover and the body Go moves on its flat velocity.
        mover = Trolley(car);
        body = car.AddComponent<Rigidbody>();
        // Parts keep their world position when parented, so with the car at y 0.5 Part(0, 1) sits
        // at world (0, 1.5, 0), one unit above the car.
        Transform Part(float x, float y) { Transform p = At(x, y + 0.5f); p.SetParent(car.transform, true); return p; }
        CTaxi_Taxi_Movement move = Set(car.AddComponent<CTaxi_Taxi_Movement>(), ("acceleration", 50f), ("maxSpeed", 10f), ("taxiBody", Part(0f, 0f)),
            ("frontWheels", new Transform[0]), ("groundDetect", Part(0f, 0f)), ("soundo", Src()), ("volumeCurve", Lin), ("volumePitchCurve", Lin));
        CTaxi_Input_Manager input = Set(car.AddComponent<CTaxi_Input_Manager>(), ("trolleyReference", car.transform), ("marker", At()),
            ("distanceDeadZone", 3f), ("distanceDMax", 10f), ("maxAngle", 45f), ("groundMask", (LayerMask)(1 << 8)));
        t.seat = Part(0f, 1f);
        CTaxi_Controller controller = Set(car.AddComponent<CTaxi_Controller>(), ("input", input), ("movement", move), ("enterPositions", new[] { Part(2f, 0f) }),
            ("sitPositions", new[] { t.seat }), ("cameraPositions", new[] { Part(0f, 5f) }), ("parentHere", t.seat), ("stickSound", Src()), ("collisionSound", Src()), ("breakSound", Src()));

        RectTransform Pos(float y) => Ui("Pos", null, new Vector2(0f, y), Vector2.one);
        Make<CTaxi_HUD>("HUD", ("timeDisplayers", t.time), ("timeLanguages", Txt("min sec")), ("peopleDisplayers", t.people), ("throttle", Make<Image>("Throttle")),
            ("throttle_F_B", new[] { new Sprite(), new Sprite() }), ("moneyShowers", t.money), ("dilemmaShower", t.dilemma), ("dilemmaPositions_out_In", new[] { Pos(-300f), Pos(0f) }),
            ("winLoseText", Txt("Delivered!", "Time's up")), ("winLose", t.winLose), ("winLosePos", new[] { Pos(600f), Pos(0f) }), ("inOutCurve", Lin));
        CTaxi_MissionManager missions = Make<CTaxi_MissionManager>("Missions", ("all_Missions", new CTaxi_MissionContainer[0]));
        Make<CTaxi_ArrowManager>("Arrows", ("onCameraPos", At()), ("arrows", t.arrows), ("moveCurve", Lin), ("scaleCurve", Lin));
        Make<Camera_Overdriverer>("Overdriver", ("theCamera", new GameObject("Cine").AddComponent<Camera>()), ("ogPosition", At()), ("movementCurve", Lin));
        t.stage = Make<CTaxi_StageManager>("Stage", ("neededToWin", 1), ("taxiController", controller), ("missionManager", missions), ("sounds", Sounds("Money")));
        // The stage clock is set after the manager is created.
        t.stage.total_StageTime = time;

        t.caller = Make<CTaxi_HumanWaiting>("Caller", ("walkSpeed", 2f), ("jumpDuration", 0.5f), ("beforeStartDuration", 0.5f), ("anim", Anim()),
            ("soundPlayer", Sounds("Yes", "No", "Scream")), ("indicator_Circle", At()), ("indicator_Coin", At()));
        // The caller stands 20 ahead of the taxi with a 3 by 2 by 3 collider.
        t.caller.transform.position = new Vector3(0f, 0f, 20f);
        Set(t.caller, ("theCol", t.caller.gameObject.AddComponent<BoxCollider>())).GetComponent<BoxCollider>().size = new Vector3(3f, 2f, 3f);

        // The target stands at z 45; its "Body" child is what the test expects hidden after the
        // hit.
        GameObject victim = At(0f, 0.5f, 45f).gameObject;
        BoxCollider box = victim.AddComponent<BoxCollider>();
        box.size = new Vector3(3f, 2f, 3f);
        (t.victim = new GameObject("Body")).transform.SetParent(victim.transform);
        // One second of silence (44100 samples, mono, 44100 Hz), used for both the scared and the
        // death voice.
        AudioClip scream = AudioClip.Create("Scream", 44100, 1, 44100, false);
        Humna_Voices voices = Set(victim.AddComponent<Humna_Voices>(), ("personalities", new[] { new Human_VoicesPersonalities { name = "A", scared = scream, death = scream } }));
        GameObject drop = new GameObject("Drop");
        drop.SetActive(false);
        Human_TiedHuman tied = Set(victim.AddComponent<Human_TiedHuman>(), ("collision", box), ("mesh", t.victim), ("anim", Anim()), ("animNames", new[] { "Idle" }),
            ("bloodSplat", victim.AddComponent<ParticleSystem>()), ("voices", voices), ("sound", Sounds("Splat")), ("actionToInvoke", new UnityEvent()),
            ("bloodEffect", Make<BloodDrop_Launcher>("Blood", ("waves", new[] { new BloodDrop_Waves { rbs = new[] { drop.AddComponent<Rigidbody>() } } }))));
        CTaxi_HumanVictim target = Set(victim.AddComponent<CTaxi_HumanVictim>(), ("humanCol", box), ("tiedHuman", tied), ("humanVoices", voices), ("human_Body", t.victim));
        // One mission: 30 s, 120 pay, objective points at x -2 and 2 on z 45, the caller as
        // passenger and the z 45 human as target.
        Make<CTaxi_MissionContainer>("Mission", ("missionID", "M1"), ("mission_Time", 30f), ("mission_Payment", 120f), ("mission_Description", Txt("Run over my ex")),
            ("mission_Objective", new[] { At(-2f, 0f, 45f), At(2f, 0f, 45f) }), ("mission_passenger", t.caller), ("mission_Targets", new[] { target }));
        // Aiming at the taxi itself, then 1.1 s of frames, so the scene settles before each test
        // starts.
        Aim(t, 0f);
        Go(1.1f);
        return t;
    }

    // Points the mouse at a spot of the road (z 0 is the taxi itself).
    private static void Aim(Taxi t, float z)
    {
        // Projects a point on the road at x 0, height 0, and sets the mouse to its screen x and y.
        Vector3 p = t.cam.WorldToScreenPoint(new Vector3(0f, 0f, z));
        EngineHost.SetMousePosition(new Vector2(p.x, p.y));
    }

    [Fact]
    public void Taxi_PickUpTheCaller_DriveOverTheTarget_DeliveredPaysAndWins()
    {
        Taxi t = TaxiScene(60f);
        // Aiming at z 40 drives forward past the caller at z 20 until the stage leaves
        // LookingPassenger.
        Aim(t, 40f);
        Go(4f, () => t.stage.state != Cab.LookingPassenger);
        // The pickup stops the taxi dead and shows the mission description in the first dilemma
        // text.
        Assert.Equal((Cab.PassengerEntering, Vector3.zero, "Run over my ex"), (t.stage.state, body.velocity, t.dilemma[0].text));
        // The clock started at 60 and the mission has 30 s; the band 85 to 90 allows for up to 5 s
        // spent reaching the caller.
        Assert.InRange(t.stage.total_StageTime, 85f, 90f);
        Go(2f);
        // Two seconds later the caller is parented to the seat and the first arrow is shown.
        Assert.Equal((Cab.DrivingPassenger, t.seat, true), (t.stage.state, t.caller.transform.parent, t.arrows[0].activeSelf));

        Aim(t, 80f);
        // Aiming at z 80 drives on until the save counts a kill.
        Go(5f, () => GM_PlayerData.instance.savedData.killCount > 0);
        // The kill happens while the taxi is still between z 40 and 45, short of the target's
        // centre at 45.
        Assert.InRange(body.transform.position.z, 40f, 45f);
        Assert.False(t.victim.activeSelf);
        Go(1.1f);
        // The mission's payment of 120 is added to total_money as the passenger gets out.
        Assert.Equal((Cab.PassengerExiting, 120f), (t.stage.state, t.stage.total_money));
        Assert.False(t.arrows[0].activeSelf || t.arrows[1].activeSelf);
        Go(3f);
        // Each HUD group is read as the concatenation of its slot texts.
        Assert.Equal(("00012000", "01-01", "Delivered!"), (string.Concat(t.money.Select(m => m.text)), string.Concat(t.people.Select(p => p.text)), t.winLose[0].text));
        Assert.True(Stage(12).actionUnlocked && !t.caller.gameObject.activeSelf);
        EngineHost.Run(5f);
        AssertHub();
        // The kill count also reaches the save file on disk.
        Assert.Equal(1, GM_SaveSystem.LoadSaveFile().killCount);
    }

    [Fact]
    public void Taxi_TimeRunsOutWithNoRider_LostWithPity()
    {
        // The scene setup already runs 1.1 s, so 0.5 s more gives 1.6 s, past the 1.5 s clock,
        // with no rider picked up.
        Taxi t = TaxiScene(1.5f);
        Go(0.5f);
        // The time display reads zero, "Time's up" is shown and exactly one failure is recorded.
        Assert.Equal((Cab.StageFinished, "0'00\"00", "Time's up", 1), (t.stage.state, t.time[0].text, t.winLose[0].text, Stage(12).numberOfFails));
        Assert.True(Playing(Sound_SoundPlayer.instance, "Lose"));
        EngineHost.Run(5f);
        AssertHub();
    }

    #endregion

    #region Find the trolley (WIT)

    [Fact]
    public void FindTheTrolley_ScrollAndClickIt_EachFindFadesToTheNextMap_LastWins()
    {
        PlayStage(29);
        Camera cam = new GameObject("Main").AddComponent<Camera>();
        (cam.tag, cam.orthographic) = ("MainCamera", true);
        // Orthographic and pointing straight down, so screen x follows world x.
        cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        WIT_Camera rig = Set(cam.gameObject.AddComponent<WIT_Camera>(), ("cam", cam));
        // Two maps 100 apart along x, each with its camera spot 20 above the centre and three
        // places where the trolley can appear.
        WIT_StageManager_Maps[] maps = Enumerable.Range(0, 2).Select(i => new WIT_StageManager_Maps { map = new GameObject("Map"),
            col = At(i * 100f).gameObject.AddComponent<BoxCollider>(), camPos = At(i * 100f, 20f),
            places = new[] { At(i * 100f - 10f, 0f, 5f), At(i * 100f + 10f, 0f, -5f), At(i * 100f, 0f, 12f) } }).ToArray();
        // Each map area is 40 wide, so map 0 spans x -20 to 20.
        foreach (var m in maps) m.col.size = new Vector3(40f, 1f, 40f);
        // Only the first map starts visible.
        maps[1].map.SetActive(false);
        GameObject trolley = new GameObject("Trolley");
        trolley.AddComponent<BoxCollider>();
        // The trolley is clicked by sending OnMouseDown directly.
        trolley.AddComponent<WIT_Trolley>();
        Image fade = Make<Image>("Fade");
        fade.color = Color.clear;
        Sound_SoundPlayer sounds = Sounds("Found");
        WIT_StageManager manager = Make<WIT_StageManager>("WIT", ("transitioner", fade), ("transitionSpeed", 2f), ("trolley", trolley.transform),
            ("theCamera", rig), ("maps", maps), ("soundPlayer", sounds));
        EngineHost.SetMousePosition(ScreenCentre);
        EngineHost.Step(2);
        Assert.Equal(WIT_StageManager.GameStates.InGame, manager.state);
        // Two frames in, the camera sits at map 0's camera spot.
        Assert.True(cam.transform.position == new Vector3(0f, 20f, 0f));
        Assert.Contains(maps[0].places, p => p.position == trolley.transform.position);

        // The mouse at the right edge scrolls until the view's edge meets the map's.
        EngineHost.SetMousePosition(new Vector2(1919f, 540f));
        EngineHost.Run(2f);
        // An orthographic view is orthographicSize × aspect wide on each side; with size 5 and
        // 16:9 that is 8.89, so the view's right edge meets the map's edge at x 20 when the camera
        // is at 20 - 8.89 ≈ 11.11.
        Assert.InRange(cam.transform.position.x, 10.5f, 20f - 5f * 16f / 9f + 0.01f);

        // A second click during the fade skips nothing.
        EngineHost.Send(trolley, "OnMouseDown");
        // The first click plays "Found" at once.
        Assert.True(Playing(sounds, "Found"));
        EngineHost.Step();
        EngineHost.Send(trolley, "OnMouseDown");
        // The second click, one frame later, leaves the state at FadeIn.
        Assert.Equal(WIT_StageManager.GameStates.FadeIn, manager.state);
        EngineHost.Run(0.55f);
        // After 0.55 s the screen is nearly covered and the maps have been swapped.
        Assert.True(fade.color.a > 0.8f && maps[1].map.activeSelf && !maps[0].map.activeSelf);
        // The camera has jumped to map 1's spot and the trolley to one of its places.
        Assert.True(cam.transform.position == new Vector3(100f, 20f, 0f));
        Assert.Contains(maps[1].places, p => p.position == trolley.transform.position);
        EngineHost.Run(0.55f);
        // A further 0.55 s clears the fade and play resumes on the second map, still without an
        // unlock.
        Assert.Equal((0f, WIT_StageManager.GameStates.InGame, false), (fade.color.a, manager.state, Stage(29).actionUnlocked));

        EngineHost.Send(trolley, "OnMouseDown");
        // A find on the last map ends play instead of starting another fade.
        Assert.Equal(WIT_StageManager.GameStates.Idle, manager.state);
        EngineHost.Run(1.1f);
        // The unlock is saved within 1.1 s of that last find.
        Assert.True(Stage(29).actionUnlocked);
        EngineHost.Run(3f);
        AssertHub();
    }

    #endregion
}
