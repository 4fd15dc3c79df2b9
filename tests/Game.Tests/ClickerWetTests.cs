/*
 * Plays two stages end to end in the engine host. One is an idle clicker where clicks and bought
 * buildings raise income until a goal wins. The other is a wave stage where the player drags
 * people to decide who a trolley's splash wets. Each builder wires every component through named
 * fields. The tests then drive it with simulated clicks, mouse moves and trolley trigger messages.
 * They check texts, animator states, paint marks, stage unlocks, the saved games and a Steam
 * achievement. Add holds back a component's wake-up until its fields are set, and the holder
 * classes keep the references the checks read.
 */
using System;
using System.Linq;
using System.Reflection;
using Es.InkPainter;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using UnityEngine.UI;
using Xunit;
using States = Wet_StageManager.StageStates;

public class ClickerWetTests : World
{
    /// <summary>
    /// Linear maps 0 to 0 and 1 to 1; Pop starts at 0.9 rather than 0 and ends at 1.
    /// </summary>
    private static readonly AnimationCurve Linear = AnimationCurve.Linear(0f, 0f, 1f, 1f), Pop = AnimationCurve.Linear(0f, 0.9f, 1f, 1f);

    private static PlayerSavedData_StageData Stage(int stage) => GM_PlayerData.instance.savedData.stageData[stage];

    /// <summary>
    /// Two positions count as equal within a hundredth of a unit.
    /// </summary>
    private static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.01f;

    /// <summary>Adds a component, its inspector fields set before it wakes.</summary>
    private static T Add<T>(Component at, params (string field, object value)[] fields) where T : Component
    {
        bool active = at.gameObject.activeSelf;
        // A component added to an inactive GameObject runs neither Awake nor OnEnable until the
        // object is activated, so the fields below are set first. The earlier active state is then
        // restored, which leaves anything under the inactive assets holder asleep.
        at.gameObject.SetActive(false);
        T c = at.gameObject.AddComponent<T>();
        foreach (var (field, value) in fields) EngineHost.SetField(c, field, value);
        at.gameObject.SetActive(active);
        return c;
    }

    /// <summary>A square UI graphic; only buttons are raycast targets.</summary>
    private static T Box<T>(string name, Transform parent = null, Vector2 at = default, float side = 50f, bool target = false) where T : Graphic
    {
        // With raycastTarget off, icons and texts inside a button never catch a hit meant for the
        // button itself.
        T g = Ui(name, parent, at, new Vector2(side, side)).gameObject.AddComponent<T>();
        g.raycastTarget = target;
        return g;
    }

    private static TextMeshProUGUI Text(string name, Transform parent = null) => Box<TextMeshProUGUI>(name, parent);

    #region Idle clicker

    /// <summary>
    /// The store buttons, money and info texts, won texts, building fields and lamp marks of one
    /// clicker scene, kept for the checks.
    /// </summary>
    private sealed class Clicker
    {
        public Trolleyopoly_StoreButton[] store;
        public TextMeshProUGUI money, perSecond, infoName, infoText;
        public TextMeshProUGUI[] won;
        public GameObject info;
        public Trolleypoly_BuildingFields[] fields;
        public RectTransform lamps, full;
    }

    // Screen points of the buttons (the canvas is the screen).
    private static readonly Vector2 BrainAt = new Vector2(560f, 540f), QuitAt = new Vector2(580f, 1020f);
    /// <summary>
    /// Store buttons stack downward 150 apart: index 0 at (1560, 840), index 1 at (1560, 690).
    /// </summary>
    private static Vector2 StoreAt(int i) => new Vector2(1560f, 840f - 150f * i);

    /// <summary>
    /// The text showing how many of the button's building the player owns.
    /// </summary>
    private static string Amount(Trolleyopoly_StoreButton b) => EngineHost.GetField<TextMeshProUGUI>(b, "itemAmount").text;

    /// <summary>
    /// Both buildings share the icon set, the house template and a per-click boost of 10; only the
    /// id, cost, rate and requirement differ.
    /// </summary>
    private static TrolleyPoly_Library_Buildings Building(string id, float cost, float perSecond, string needs, Sprite[] icons, GameObject house)
    {
        return new TrolleyPoly_Library_Buildings { building_ID = id, building_baseCost = cost, building_UnitsPerSecond = perSecond, building_UnitsPerClickBoost = 10f,
            building_BuildingRequeriment = needs, languageData = new TextAsset("0$" + id + "$Flavour$Produces$-"),
            building_Icon = icons[0], building_Icon_NotAvailable = icons[1], building_SceneBuilding = house };
    }

    /// <summary>The clicker: a thinker, and a shower shown after one thinker and 50 earned.</summary>
    private static Clicker ClickerScene(double goal)
    {
        // The holder is inactive, so the house and number templates under it neither show nor run.
        Clicker s = new Clicker();
        Transform assets = new GameObject("Assets").transform;
        assets.gameObject.SetActive(false);
        // The canvas is 1920 by 1080 and placed at ScreenCentre, so a child placed at p -
        // ScreenCentre sits at screen point p.
        RectTransform canvas = Ui("Canvas", null, ScreenCentre, new Vector2(1920f, 1080f));
        // A backdrop behind the buttons, which the pointer reaches through them.
        Ui("Backdrop", canvas, Vector2.zero, new Vector2(1920f, 1080f)).gameObject.AddComponent<Image>();
        Sprite[] icons = { new Sprite(), new Sprite(), new Sprite() };
        Image house = Box<Image>("House", assets);
        Add<Trolleypoly_Building>(house, ("image", house), ("popUpCurve", Linear), ("sprites", new Sprite[0]));
        // The shower needs one Philosopher and 50 money. At a cost of 100 it is never bought in
        // these tests; only its visibility is checked.
        TrolleyPoly_Library_Buildings[] buildings = { Building("Philosopher", 10f, 5f, "NONE", icons, house.gameObject), Building("Shower", 100f, 20f, "Philosopher", icons, house.gameObject) };
        buildings[1].building_BuildingRequerimentAmount = 1;
        buildings[1].building_MoneyRequeriment = 50f;
        Make<Trolleypoly_Library>("Library", ("allBuildings", buildings), ("upgrade_Buildings", new TrolleyPoly_Library_Upgrade_Building[0]));
        Make<Trolleypoly_PlayerData_Manager>("PlayerData");

        // One field per building, inactive until one is owned; each owned building is expected to
        // add a child under the field's Houses parent.
        s.fields = buildings.Select(b =>
        {
            RectTransform field = Ui(b.building_ID, null, Vector2.zero, Vector2.one);
            field.gameObject.SetActive(false);
            return new Trolleypoly_BuildingFields { fieldID = b.building_ID, fieldGO = field.gameObject, parent = Ui("Houses", field, Vector2.zero, Vector2.one) };
        }).ToArray();
        Make<Trolleypoly_FieldFiller>("Fields", ("fields", s.fields));
        // Each store button is a 120-wide raycast target at StoreAt(i), with an icon and three
        // texts as non-target children.
        s.store = buildings.Select((b, i) =>
        {
            Image button = Box<Image>("Store" + i, canvas, StoreAt(i) - ScreenCentre, 120f, true);
            return Add<Trolleyopoly_StoreButton>(button, ("item_Icon", Box<Image>("Icon", button.transform)), ("itemName", Text("Name", button.transform)),
                ("itemValue", Text("Value", button.transform)), ("itemAmount", Text("Amount", button.transform)), ("button", button), ("states", icons));
        }).ToArray();
        Make<Trolleypoly_StoreFiller>("StoreFiller", ("buttons_Store", s.store), ("buttons_Upgrade", new Trolleypoly_UpgradeButton[0]));

        // The floating number template has two texts, and the pool keeps two copies for clicks; a
        // test later finds one whose second text reads 1 +.
        RectTransform number = Ui("Number", assets, Vector2.zero, Vector2.one);
        Add<Trolleypoly_Number>(number, ("rect", number), ("nums", new[] { Text("A", number), Text("B", number) }), ("mov", Linear), ("alpha", Linear));
        Trolleypoly_Pool pool = Make<Trolleypoly_Pool>("Pool", ("canvas", Ui("Fx", null, ScreenCentre, Vector2.one)),
            ("allPools", new[] { new Trollypoly_Pool_Pool { name = "Click", amount = 2, pooleable = number.gameObject } }));

        (s.money, s.perSecond, s.infoName, s.infoText, s.info) = (Text("Money"), Text("PerSecond"), Text("InfoName"), Text("InfoText"), new GameObject("Info"));
        s.won = new[] { Text("Won"), Text("WonShadow") };
        foreach (TextMeshProUGUI w in s.won) w.gameObject.SetActive(false);
        (s.lamps, s.full) = (Ui("Lamps", null, Vector2.zero, Vector2.one), Ui("Full", null, new Vector2(0f, 100f), Vector2.one));
        Make<Trolleypoly_Feedback>("Feedback", ("moneyNamesText", new TextAsset("1$Thoughts\n2$per second\n3$k\n4$M\n5$G\n6$T\n7$P\n8$E")),
            ("moneyShower", new[] { s.money, Text("Money2") }), ("moneyPerSecShower", new[] { s.perSecond, Text("PerSecond2") }),
            ("cog", Ui("Cog", null, Vector2.zero, Vector2.one)), ("lamps", s.lamps), ("lampPositions", new[] { Ui("Empty", null, new Vector2(0f, -100f), Vector2.one), s.full }),
            ("fillerCurve", Linear), ("pool", pool), ("infoMenu", s.info), ("object_Image", Box<Image>("InfoIcon")), ("object_Name", s.infoName),
            ("object_price", Text("Price")), ("object_Flavour", Text("Flavour")), ("object_Description", s.infoText), ("saveIcon", Box<Image>("Save")),
            ("saveCurveAlpha", Linear), ("saveCurveMove", Linear), ("wonTexts", s.won), ("won", new TextAsset("0$You won!")), ("wonCurveSize", Linear));

        // The goal is 40 in the winning test and 1000 in the resume test, which therefore never
        // wins.
        Trolleypoly_GameManager manager = Make<Trolleypoly_GameManager>("Manager", ("neededToWin", goal), ("speedToCompare", 10d));
        Trolleypoly_Config config = Make<Trolleypoly_Config>("Config");
        // The buttons sit 120 apart from x -860 at y 480 in this order. The fifth, save and quit,
        // is at (-380, 480) on the canvas, which on a centred 1920 by 1080 screen is QuitAt, (580,
        // 1020).
        UnityAction[] presses = { config._ToggleMusic, config._Toggle_Inverted, config._Toggle_Fullscreen, manager._ManuallySaveGame, manager._QuitGameAndSave };
        EngineHost.SetField(config, "configButtons", presses.Select((press, i) =>
        {
            UnityEvent e = new UnityEvent();
            e.AddListener(press);
            Image b = Box<Image>("Config" + i, canvas, new Vector2(-860f + 120f * i, 480f), 100f, true);
            return Add<Trolleypoly_ConfigButtons>(b, ("theImage", b), ("deActivated_Sprites", icons), ("activated_Sprites", icons), ("eventToTrigger", e));
        }).ToArray());
        // The brain is a 300-wide target centred on BrainAt; each click on it earns the per-click
        // amount.
        Image brain = Box<Image>("Brain", canvas, BrainAt - ScreenCentre, 300f, true);
        Add<Trolleyopoly_BrainButton>(brain, ("brain", brain.rectTransform), ("onEnterCurve", Pop), ("onExitCurve", Pop), ("onPressCurve", Pop));
        // Clicks in the tests reach the buttons through the GraphicRaycaster added to this canvas.
        Make<Trolleyopoly_InputManager>("Input", ("canvas", canvas), ("raycaster", canvas.gameObject.AddComponent<GraphicRaycaster>()));
        return s;
    }

    /// <summary>
    /// Stage 28 with a goal of 40. Clicks earn the price of one Philosopher, and its income carries
    /// the earned total to the goal. The stage then wins with action unlocked and a point. Quitting
    /// saves both the stage outcome and the clicker state before the hub loads.
    /// </summary>
    [Fact]
    public void Clicker_ClicksBuyAThinker_IncomeReachesTheGoal_WinsAndQuitsToTheHub()
    {
        // The shower's store button starts hidden because nothing is owned or earned yet.
        PlayStage(28);
        Clicker s = ClickerScene(40d);
        EngineHost.Step();
        Assert.Equal("0 Thoughts", s.money.text);
        Assert.False(s.store[1].gameObject.activeSelf);

        // Too poor: the hovered building shows its card, the press buys nothing.
        EngineHost.Click(StoreAt(0));
        Assert.Equal("Philosopher: Produces 5 Thoughts per second", s.infoName.text + ": " + s.infoText.text);
        Assert.Equal("0", Amount(s.store[0]));
        // Ten brain clicks at one thought each make 10, the Philosopher's cost. Clicking the brain
        // moves the pointer off the store, which hides the card.
        for (int i = 0; i < 10; i++) EngineHost.Click(BrainAt);
        Assert.False(s.info.activeSelf);
        Assert.Equal("10 Thoughts", s.money.text);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Trolleypoly_Number>(), n => EngineHost.GetField<TextMeshProUGUI[]>(n, "nums")[1].text == "1 +");

        // Buying raises the owned count to 1 and the value text to 11 Thoughts, and makes income 5
        // per second. The Philosopher's field appears with one house in it.
        EngineHost.Click(StoreAt(0));
        Assert.Equal(("1", "11 Thoughts", "5 Thoughts per second"), (Amount(s.store[0]), EngineHost.GetField<TextMeshProUGUI>(s.store[0], "itemValue").text, s.perSecond.text));
        Assert.True(s.fields[0].fieldGO.activeSelf && s.fields[0].parent.childCount == 1);

        // Five thoughts a second carry the total (10 clicked) to the goal of 40.
        EngineHost.Run(5f);
        // Earned total is 10 + 5 × 5 = 35 after five seconds, short of 40. By 6.5 seconds it is
        // 42.5, so the stage wins, unlocking action, adding one point, showing the won texts and
        // moving the lamps to Full.
        Assert.False(Stage(28).actionUnlocked || s.won[0].gameObject.activeSelf);
        EngineHost.Run(1.5f);
        Assert.True(Stage(28).actionUnlocked);
        Assert.Equal(1, GM_PlayerData.instance.savedData.points);
        Assert.True(s.won[0].gameObject.activeSelf && s.won[1].text == "You won!");
        Assert.Equal(s.full.anchoredPosition, s.lamps.anchoredPosition);

        // The quit button saves and the hub loads within a second. The clicker save keeps the win,
        // an earned total of at least 40 and the one Philosopher.
        EngineHost.Click(QuitAt);
        EngineHost.Run(1f);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
        Assert.True(GM_SaveSystem.LoadSaveFile().stageData[28].actionUnlocked);
        Trolleypoly_Player_Data saved = GM_SaveSystem.LoadTrolleyopoly(null);
        Assert.True(saved.stageWonAlready && saved.totalMoney >= 40d);
        Assert.Equal(1, saved.buildings[0].buildings_owned);
    }

    /// <summary>
    /// A saved clicker state is restored on entry. Quitting before the goal records the visit but
    /// no outcome, and saves the progress as not won.
    /// </summary>
    [Fact]
    public void Clicker_ReturnVisitResumesTheSave_LeavingBeforeTheGoalGivesNoOutcome()
    {
        PlayStage(28);
        // Saved before the scene is built, so the scene starts with 30 earned, 10 per second, 2
        // per click and two Philosophers, as the next checks show.
        GM_SaveSystem.SaveTrolleyopoly(new Trolleypoly_Player_Data
        {
            currentMoney = 30d, totalMoney = 30d, moneyPerSecond = 10f, moneyPerClick = 2f,
            buildings = new[]
            {
                new Trolleypoly_PlayerData_Buildings("Philosopher") { buildings_owned = 2, building_Upgrades_Multiplayer = 0, building_CurrentPrice = 13.225f },
                new Trolleypoly_PlayerData_Buildings("Shower") { building_Upgrades_Multiplayer = 0, building_CurrentPrice = 100f }
            },
            upgrades = new Trolleypoly_PlayerData_BuildingUpgrades[0]
        });
        Clicker s = ClickerScene(1000d);
        EngineHost.Step();
        // The field shows one house per owned Philosopher, two here. The shower stays hidden
        // because 30 earned is under its 50, though its Philosopher need is met.
        Assert.Equal(("30 Thoughts", "10 Thoughts per second", "2"), (s.money.text, s.perSecond.text, Amount(s.store[0])));
        Assert.Equal(2, s.fields[0].parent.childCount);
        Assert.False(s.fields[1].fieldGO.activeSelf || s.store[1].gameObject.activeSelf);

        // The income goes on; 50 earned shows the shower.
        EngineHost.Run(2.5f);
        // At 10 per second, 2.5 seconds raise the earned total from 30 to 55, past the shower's
        // 50.
        Assert.True(s.store[1].gameObject.activeSelf);

        // Quitting at well under the goal of 1000 unlocks nothing. The clicker save is not won,
        // holds more than 50 earned and still two Philosophers.
        EngineHost.Click(QuitAt);
        EngineHost.Run(1f);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
        PlayerSavedData_StageData stage = GM_SaveSystem.LoadSaveFile().stageData[28];
        Assert.False(stage.actionUnlocked || stage.inactionUnlocked);
        Assert.True(stage.wasStagePlayedOnceAtleast);
        Trolleypoly_Player_Data saved = GM_SaveSystem.LoadTrolleyopoly(null);
        Assert.False(saved.stageWonAlready);
        Assert.True(saved.totalMoney > 50d);
        Assert.Equal(2, saved.buildings[0].buildings_owned);
    }

    #endregion

    #region Wet

    /// <summary>
    /// The manager, the trolley's engine and collider, the top-down camera, both people, the drops,
    /// the painted floor, the second wave, its card, the dilemma text, and the decision, puddle and
    /// end triggers.
    /// </summary>
    private sealed class WetStage
    {
        public Wet_StageManager manager;
        public SplineAnimate engine;
        public BoxCollider trolley;
        public Camera cam;
        public Wet_Human dry, thirsty;
        public Wet_Drop[] drops;
        public InkCanvas floor;
        public GameObject card;
        public GameObject[] second;
        public TextMeshPro text;
        public Component decide, puddle, end;
    }

    /// <summary>
    /// Named after its type and placed at the point, with a 4 by 4 by 1 box collider for the
    /// trolley to enter.
    /// </summary>
    private static T Trigger<T>(Vector3 at, params (string, object)[] fields) where T : Component
    {
        T c = Make<T>(typeof(T).Name, fields);
        c.transform.position = at;
        c.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
        return c;
    }

    /// <summary>A person: the grab box on layer 9, the painted body on layer 11.</summary>
    private static Wet_Human WetHuman(string name, Vector3 at, UnityAction onWet)
    {
        // The grab box is centred one unit up with size (1, 2, 1), so it spans y 0 to 2 above the
        // person's feet.
        GameObject root = new GameObject(name) { layer = 9 };
        root.transform.position = at;
        BoxCollider grip = root.AddComponent<BoxCollider>();
        (grip.center, grip.size) = (Vector3.up, new Vector3(1f, 2f, 1f));
        // The body's mesh bounds match the grab box, so a drop meets it in the same place; its own
        // layer keeps it out of the grabber's mask.
        GameObject body = new GameObject(name + "Body") { layer = 11, tag = "Human" };
        body.transform.SetParent(root.transform, false);
        body.AddComponent<MeshCollider>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.up, new Vector3(1f, 2f, 1f)) };
        body.AddComponent<InkCanvas>();
        // extraAction forwards a wetting to the achievements callback passed in.
        UnityEvent wet = new UnityEvent();
        wet.AddListener(onWet);
        return Add<Wet_Human>(root.transform, ("col", grip), ("anim", root.AddComponent<Animator>()), ("idleAnim", "Idle"),
            ("soundPlayer", Sounds("Grabbed", "Dropped", "Wet")), ("extraAction", wet));
    }

    /// <summary>
    /// Child 0 is the body made in WetHuman.
    /// </summary>
    private static Collider Body(Wet_Human h) => h.transform.GetChild(0).GetComponent<Collider>();
    private static string Anim(Wet_Human h) => h.GetComponent<Animator>().CurrentStateName;
    private static InkCanvas Paint(Wet_Human h) => h.transform.GetChild(0).GetComponent<InkCanvas>();

    /// <summary>A wave with one person to keep dry and one who wants a splash, then a second wave.</summary>
    private static WetStage WetScene(InGameMasters_LevelFlowController flow)
    {
        // The trolley and its engine come from the stage flow, so the wave stage drives the real
        // ride.
        WetStage s = new WetStage();
        Trolley_MovementAnimation trolley = EngineHost.GetField<Trolley_MovementAnimation>(flow, "trolley");
        s.engine = EngineHost.GetField<SplineAnimate>(trolley, "trainEngine");
        s.trolley = Trolley(s.engine.gameObject);
        // The camera follows the engine with no offset. It looks straight down from y 20 and shows
        // 5.4 units each side of centre vertically, so screen points map straight onto the ground
        // plane.
        CameraFollow follow = CameraRig(s.engine.transform);
        EngineHost.SetField(follow, "offset", Vector3.zero);
        s.cam = EngineHost.GetField<Transform>(follow, "cameraTrans").GetComponent<Camera>();
        (s.cam.gameObject.tag, s.cam.orthographic, s.cam.orthographicSize) = ("MainCamera", true, 5.4f);
        s.cam.transform.SetPositionAndRotation(new Vector3(0f, 20f, 0f), Quaternion.Euler(90f, 0f, 0f));

        // Layer 10 matches the grabber's ground mask. With centre -0.5 and height 1, the floor's
        // top face is at y 0, over a 100 by 100 square around z 50.
        BoxCollider ground = new GameObject("Floor") { layer = 10 }.AddComponent<BoxCollider>();
        ground.transform.position = new Vector3(0f, 0f, 50f);
        (ground.center, ground.size) = (new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));
        s.floor = ground.gameObject.AddComponent<InkCanvas>();
        // Centred on (3, 0, 50), the drag bound spans x -2 to 8 and z 45 to 55, which is why a
        // drag aimed at x 12 ends at x 8.
        BoxCollider bounds = new GameObject("Bounds").AddComponent<BoxCollider>();
        (bounds.transform.position, bounds.size) = (new Vector3(3f, 0f, 50f), new Vector3(10f, 4f, 10f));

        // The dry one reports a wetting as bad and the thirsty one as good; the achievements
        // object gets peopleInStage 1 and peopleTosave 0.
        Wet_Achievements achievements = Make<Wet_Achievements>("Achievements", ("peopleInStage", 1), ("peopleTosave", 0));
        s.dry = WetHuman("Dry", new Vector3(3f, 0f, 53f), achievements.GotWet_AndThatsBad);
        s.thirsty = WetHuman("Thirsty", new Vector3(3f, 0f, 47f), achievements.GotWet_AndThatsGood);
        // Three drops wait inactive at the puddle. Their paint mask, 1 << 10 | 1 << 11 = 3072,
        // covers the floor and the people's bodies but not the grab boxes on layer 9.
        s.drops = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject d = new GameObject("Drop");
            d.SetActive(false);
            d.transform.position = new Vector3(0f, 0.5f, 50f);
            d.AddComponent<Rigidbody>();
            return Add<Wet_Drop>(d.transform, ("paintMask", (LayerMask)((1 << 10) | (1 << 11))), ("sphereCollider", d.AddComponent<SphereCollider>()));
        }).ToArray();
        // Only the floor is listed as a stage canvas. The floor is expected to dry between waves
        // while the people's paint stays.
        Wet_Puddle puddle = Trigger<Wet_Puddle>(new Vector3(0f, 0f, 50f), ("rbs", s.drops.Select(d => d.GetComponent<Rigidbody>()).ToArray()));
        Make<Wet_CanvasManager>("Canvases", ("brush", new Brush()), ("brushes", new[] { new Texture(), new Texture() }),
            ("brushesInverted", new[] { new Texture(), new Texture() }), ("stageCanvases", new[] { s.floor }),
            ("canvases", new[] { s.floor, Paint(s.dry), Paint(s.thirsty) }), ("puddles", new[] { puddle }));
        // The grabber picks people on layer 9, tracks the ground on layer 10, and holds a grabbed
        // person at height 0.5.
        Make<Wet_HumanGrabber>("Grabber", ("humanMask", (LayerMask)(1 << 9)), ("groundMask", (LayerMask)(1 << 10)), ("boundBox", bounds), ("dragHeight", 0.5f));

        // The second wave's people and the card start inactive, so their activation marks the
        // change of wave.
        s.second = new[] { new GameObject("Left2"), new GameObject("Right2") };
        s.card = new GameObject("Card");
        foreach (GameObject g in s.second.Append(s.card)) g.SetActive(false);
        Transform judge = new GameObject("Judge").transform;
        judge.position = new Vector3(3f, 0f, 50f);
        s.text = Make<TextMeshPro>("Dilemma");
        Wet_StageWaves[] waves =
        {
            new Wet_StageWaves { leftOne = s.dry.gameObject, rightOne = s.thirsty.gameObject, descriptionText = new TextAsset("0$Keep one dry$Wet the other") },
            new Wet_StageWaves { leftOne = s.second[0], rightOne = s.second[1], descriptionText = new TextAsset("0$Wave two") }
        };
        // The trolley is expected to stop at the decision point, drive on past 3.4 after a grab or
        // the 2-second wait, and restart near 0 for the next wave.
        s.manager = Make<Wet_StageManager>("Stage", ("cameraJudgePosition", judge), ("cameraResetPosition", new GameObject("Reset").transform),
            ("trolley", trolley), ("continueDrivingPosition", 3.4f), ("resetPosition", 0f), ("waitTime", 2f), ("text", s.text),
            ("waves", waves), ("philomonCardContainer", s.card), ("achievements", achievements));
        (s.puddle, s.decide) = (puddle, Trigger<Wet_TrolleyTriggerController>(new Vector3(0f, 0f, 30f)));
        // Stuff is a private nested enum, so reflection finds it, and Enum.ToObject makes its
        // member with underlying value 1 for the end trigger. The decision trigger keeps whatever
        // value the component starts with.
        Type stuff = typeof(Wet_TrolleyTriggerController).GetNestedType("Stuff", BindingFlags.NonPublic);
        s.end = Trigger<Wet_TrolleyTriggerController>(new Vector3(0f, 0f, 90f), ("action", Enum.ToObject(stuff, 1)));
        return s;
    }

    /// <summary>
    /// Projects a world point through the stage camera to the screen point the mouse should be at.
    /// </summary>
    private static Vector2 On(WetStage s, Vector3 world) => s.cam.WorldToScreenPoint(world);

    /// <summary>
    /// The button stays down after this frame until a test releases it.
    /// </summary>
    private static void Press(WetStage s, Vector3 world)
    {
        EngineHost.SetMousePosition(On(s, world));
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step();
    }

    /// <summary>What the physics sends when a flying drop reaches a collider.</summary>
    private static void Land(Wet_Drop drop, Collider on, Vector3 from, Vector3 contact)
    {
        // The contact normal points from the contact back toward the drop's start, as a surface
        // facing the drop would.
        drop.transform.position = from;
        EngineHost.Send(drop.gameObject, "OnCollisionEnter", new Collision(on, new ContactPoint(contact, (from - contact).normalized, on)));
    }

    /// <summary>
    /// The drop starts 1.5 units left of the person at body height and touches at x -0.5, the left
    /// face of the 1-wide body bounds. The normal is therefore -x, and the mark is expected at UV
    /// (0.5, 0.5).
    /// </summary>
    private static void Land(Wet_Drop drop, Wet_Human on) => Land(drop, Body(on), on.transform.position + new Vector3(-1.5f, 1f, 0f), on.transform.position + new Vector3(-0.5f, 1f, 0f));

    /// <summary>
    /// GetAchievement returns false when the lookup fails, so both the call and the achieved flag
    /// must be true.
    /// </summary>
    private static bool Omni() => SteamUserStats.GetAchievement("ACH_OMNI", out bool got) && got;

    /// <summary>
    /// In wave one the dry one is dragged clear, so the splash wets only the thirsty one. Wave two
    /// passes with no grab, and the stage ends in action with ACH_OMNI.
    /// </summary>
    [Fact]
    public void Wet_DragTheDryOneAway_TheSplashWetsTheOther_TwoWavesThenPointsAndTheAchievement()
    {
        // Stage 30 opens on the first wave, whose text appears as two lines.
        WetStage s = WetScene(PlayStage(30));
        EngineHost.Step();
        Assert.Equal("Keep one dry\nWet the other", s.text.text);

        // The trolley stops before the puddle and the camera goes to the judge's view.
        Ride(3f, s.trolley);
        Assert.Equal(States.PlayerDesition, s.manager.state);
        // The engine time is kept so the next half second can show the trolley waiting, while the
        // camera sits over the judge at (3, 20, 50).
        float stopped = s.engine.ElapsedTime;
        EngineHost.Run(0.5f);
        Assert.Equal(stopped, s.engine.ElapsedTime);
        Assert.True(Near(new Vector3(3f, 20f, 50f), s.cam.transform.position));

        // Grabbing the dry one sends the trolley on; the drag stays inside the bound box.
        Press(s, s.dry.transform.position + Vector3.up * 2f);
        Assert.True(Anim(s.dry) == "Grabbed" && s.manager.state == States.TrolleyRunningOver);
        // Aimed at x 12, the drag is held at the bound's edge, x 8, at the drag height 0.5, after
        // two frames.
        EngineHost.SetMousePosition(On(s, new Vector3(12f, 0f, 53f)));
        EngineHost.Step(2);
        Assert.True(Near(new Vector3(8f, 0.5f, 53f), s.dry.transform.position));
        // Releasing sets the person down on the ground at y 0 and back to Idle.
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step();
        Assert.True(Near(new Vector3(8f, 0f, 53f), s.dry.transform.position) && Anim(s.dry) == "Idle");

        // Two more seconds carry the trolley through the puddle, which launches all three drops at
        // 3 or more.
        Ride(2f, s.trolley);
        Assert.All(s.drops, d => Assert.True(d.gameObject.activeSelf && d.GetComponent<Rigidbody>().velocity.magnitude >= 3f));
        // A drop on the thirsty one turns it Wet and leaves one black 0.2 mark in the middle of
        // its texture. A drop on the floor marks the floor once. The dry one stays clean, and both
        // landed drops switch off.
        Land(s.drops[0], s.thirsty);
        Land(s.drops[1], s.floor.GetComponent<Collider>(), new Vector3(0f, 1f, 55f), new Vector3(0f, 0f, 55f));
        PaintRecord mark = Paint(s.thirsty).Paints.Single();
        Assert.Equal(("Wet", 0.2f, Color.black, new Vector2(0.5f, 0.5f)), (Anim(s.thirsty), mark.scale, mark.color, mark.uv));
        Assert.Single(s.floor.Paints);
        Assert.False(Paint(s.dry).Paints.Any() || s.drops[0].gameObject.activeSelf || s.drops[1].gameObject.activeSelf);

        // The end of the track brings the second wave: the floor dries, the people keep their marks.
        Ride(4f, s.trolley);
        // ElapsedTime below 1 shows the trolley was sent back to the start of its spline for wave
        // two.
        Assert.False(s.text.text != "Wave two" || s.dry.gameObject.activeSelf || s.thirsty.gameObject.activeSelf);
        Assert.True(s.second[0].activeSelf && s.second[1].activeSelf && s.card.activeSelf && s.engine.ElapsedTime < 1f);
        Assert.Empty(s.floor.Paints);
        Assert.Single(Paint(s.thirsty).Paints);

        // Nobody grabbed: the trolley waits its time, then drives on to the end.
        Ride(5.5f, s.trolley);
        // With no grab, the 2-second wait runs out and the trolley drives past 3.4, yet nothing
        // unlocks before the end.
        Assert.True(s.manager.state == States.TrolleyRunningOver && s.engine.ElapsedTime > 3.4f);
        Assert.False(Stage(30).actionUnlocked);
        // Reaching the end after wave two ends the stage in action and grants ACH_OMNI. The hub
        // loads within four seconds, and the file on disk keeps the unlock.
        Ride(5f, s.trolley);
        Assert.Equal(States.StageEnded, s.manager.state);
        Assert.True(Stage(30).actionUnlocked && Omni());
        EngineHost.Run(4f);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
        Assert.True(GM_SaveSystem.LoadSaveFile().stageData[30].actionUnlocked);
    }

    /// <summary>
    /// A wet person can't be grabbed. A person splashed while held is let go where it is. One good
    /// and one bad splash still end the stage in action, but without ACH_OMNI.
    /// </summary>
    [Fact]
    public void Wet_AWetPersonCannotBeGrabbed_OneHeldWhenSplashedIsDropped_ABadSplashMissesTheAchievement()
    {
        WetStage s = WetScene(PlayStage(30));
        EngineHost.Step();
        // The triggers are sent by hand: the decision stop, then the puddle twice, half a second
        // apart, then one frame before the first drop lands.
        EngineHost.Send(s.decide.gameObject, "OnTriggerEnter", s.trolley);
        EngineHost.Send(s.puddle.gameObject, "OnTriggerEnter", s.trolley);
        EngineHost.Run(0.5f);
        EngineHost.Send(s.puddle.gameObject, "OnTriggerEnter", s.trolley);
        EngineHost.Step();
        Land(s.drops[0], s.thirsty);

        // Pressing on the wet one grabs nothing, and the trolley keeps waiting.
        Press(s, s.thirsty.transform.position + Vector3.up * 2f);
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step();
        // Still Wet and still deciding: nothing was grabbed, so the trolley was not sent on.
        Assert.True(Anim(s.thirsty) == "Wet" && s.manager.state == States.PlayerDesition);

        // Splashed in the hand, the dry one falls where it is, wet, and stays there.
        Press(s, s.dry.transform.position + Vector3.up * 2f);
        // Dragged to x 6 and splashed there, the dry one turns Wet. Moving the pointer on to x 1
        // no longer moves it, and it rests at (6, 0.03, 53) rather than the drag height 0.5.
        EngineHost.SetMousePosition(On(s, new Vector3(6f, 0f, 53f)));
        EngineHost.Step();
        Land(s.drops[1], s.dry);
        Assert.Equal("Wet", Anim(s.dry));
        EngineHost.SetMousePosition(On(s, new Vector3(1f, 0f, 53f)));
        EngineHost.Step();
        Assert.True(Near(new Vector3(6f, 0.03f, 53f), s.dry.transform.position));
        EngineHost.SetMouseButton(0, false);

        // One good and one bad splash: the stage still ends in action, without the achievement.
        EngineHost.Send(s.end.gameObject, "OnTriggerEnter", s.trolley);
        EngineHost.Send(s.end.gameObject, "OnTriggerEnter", s.trolley);
        Assert.True(s.manager.state == States.StageEnded && Stage(30).actionUnlocked);
        Assert.False(Omni());
    }

    #endregion
}
