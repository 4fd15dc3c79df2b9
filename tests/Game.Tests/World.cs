/*
 * Base class for the test classes. The constructor resets EngineHost and the Steam layer, discards
 * the log, clears every static field named instance in the game's assembly, and points persistent
 * data at a new temporary folder. Dispose resets again and deletes that folder. The helpers build
 * game scenes by hand. Most of them create an object inactive, set its private inspector fields by
 * name with EngineHost.SetField, then activate it, so Awake and OnEnable see the fields. Test
 * parallelization is off because all tests share EngineHost and these static instances.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh world: the stand-in's scene emptied, the game's singletons
/// cleared and an empty persistent-data folder.
/// </summary>
public abstract class World : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own GUID-named folder under
    /// the temp path.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "trolley-tests", Guid.NewGuid().ToString("N"));

    protected World()
    {
        EngineHost.Reset();
        Steamworks.SteamStandIn.Reset();
        // TextWriter.Null discards everything written to the log.
        EngineHost.Log = TextWriter.Null;
        ClearSingletons();
        EngineHost.PersistentDataPath = dataPath;
    }

    protected static void ClearSingletons()
    {
        // Every type in the game's assembly is checked for a static field named instance, public
        // or not. Open generic types are skipped because a static field of an open generic type
        // cannot be set through reflection.
        foreach (Type t in typeof(GM_ConfigSystem).Assembly.GetTypes())
        {
            FieldInfo f = t.GetField("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null && !t.ContainsGenericParameters) f.SetValue(null, null);
        }
    }

    /// <summary>Starts the game as the boot scene does and lets the first frame run.</summary>
    protected void Boot()
    {
        BootScene.Build();
        EngineHost.Step();
    }

    /// <summary>A new object with the component, its inspector fields set before it wakes.</summary>
    protected static T Make<T>(string name, params (string field, object value)[] fields) where T : Component
    {
        // The RectTransform lets UI components be added as well. The object stays inactive until
        // every field is set, so the component wakes with them.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        T c = go.AddComponent<T>();
        // Fields are set by name in the order given, so a repeated name keeps the last value.
        foreach (var (field, value) in fields) EngineHost.SetField(c, field, value);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// The centre of a 1920 by 1080 screen.
    /// </summary>
    protected static readonly Vector2 ScreenCentre = new Vector2(960f, 540f);

    protected static RectTransform Ui(string name, Transform parent, Vector2 position, Vector2 size)
    {
        RectTransform rect = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
        // With worldPositionStays false, the size and position below are relative to the parent. A
        // null parent leaves the rect at the scene root.
        rect.SetParent(parent, false);
        rect.sizeDelta = size;
        rect.anchoredPosition = position;
        return rect;
    }

    /// <summary>A menu on a screen-sized canvas, with one button that runs the given action.</summary>
    protected static MenuContainer Menu(string id, bool start, Vector2 buttonAt, UnityAction press)
    {
        RectTransform canvas = Ui(id, null, ScreenCentre, new Vector2(1920f, 1080f));
        canvas.gameObject.SetActive(false);
        RectTransform holder = Ui("Holder", canvas, Vector2.zero, new Vector2(1920f, 1080f));
        // buttonAt is in screen coordinates, and subtracting the centre gives the offset from the
        // full-screen holder. For example, (960, 200) becomes (0, -340).
        RectTransform button = Ui("Button", holder, buttonAt - ScreenCentre, new Vector2(200f, 80f));
        button.gameObject.AddComponent<Image>();
        Ui("Text", button, Vector2.zero, new Vector2(200f, 80f)).gameObject.AddComponent<TextMeshProUGUI>();
        UnityEvent onPress = new UnityEvent();
        onPress.AddListener(press);
        EngineHost.SetField(button.gameObject.AddComponent<UI_Buttons>(), "itTriggers", onPress);
        MenuContainer menu = canvas.gameObject.AddComponent<MenuContainer>();
        menu.MenuID = id;
        menu.feedAsStartMenu = start;
        menu.raycaster = canvas.gameObject.AddComponent<GraphicRaycaster>();
        EngineHost.SetField(menu, "allImages", new Image[0]);
        // The canvas is activated only after the button's event and the menu's fields are in
        // place.
        canvas.gameObject.SetActive(true);
        return menu;
    }

    protected static void ClickAt(Vector2 position)
    {
        // A frame runs with the pointer already at the spot, and then the click is sent there.
        EngineHost.SetMousePosition(position);
        EngineHost.Step();
        EngineHost.Click(position);
    }

    /// <summary>
    /// A straight 100-unit rail along z at the given x.
    /// </summary>
    protected static SplineContainer Rail(string name, float x)
    {
        SplineContainer rail = new GameObject(name).AddComponent<SplineContainer>();
        rail.Spline.Add(new BezierKnot(new float3(x, 0f, 0f)));
        rail.Spline.Add(new BezierKnot(new float3(x, 0f, 100f)));
        return rail;
    }

    /// <summary>
    /// The trolley is left inactive for the caller, and PlayOnAwake is false so it waits to be
    /// started. A 10-second run over the 100-unit rail is 10 units per second.
    /// </summary>
    protected static SplineAnimate Engine(SplineContainer rail)
    {
        GameObject trolley = new GameObject("Trolley");
        trolley.SetActive(false);
        SplineAnimate engine = trolley.AddComponent<SplineAnimate>();
        engine.PlayOnAwake = false;
        engine.Container = rail;
        engine.Duration = 10f;
        return engine;
    }

    /// <summary>
    /// A stage scene as the hub loads it: the flow controller with its description, fader and
    /// trolley on a straight rail.
    /// </summary>
    protected InGameMasters_LevelFlowController StageScene()
    {
        // Nine lines "0" to "8", then twelve lines of the form "n$First line$Second line".
        string description = string.Join("\n", Enumerable.Range(0, 9).Select(i => i.ToString())
            .Concat(Enumerable.Range(0, 12).Select(l => l + "$First line$Second line")));
        RectTransform canvas = Ui("Canvas", null, ScreenCentre, new Vector2(1920f, 1080f));
        canvas.gameObject.SetActive(false);
        InGameMaster_LeveDescriptionShower shower = canvas.gameObject.AddComponent<InGameMaster_LeveDescriptionShower>();
        EngineHost.SetField(shower, "textShower", Ui("Description", canvas, Vector2.zero, new Vector2(800f, 600f)).gameObject.AddComponent<TextMeshProUGUI>());
        EngineHost.SetField(shower, "continuePrompt", Ui("Prompt", canvas, Vector2.zero, new Vector2(50f, 50f)).gameObject.AddComponent<Image>());
        EngineHost.SetField(shower, "stageDescription", new TextAsset(description));
        InGameMasters_ImageFader fader = canvas.gameObject.AddComponent<InGameMasters_ImageFader>();
        EngineHost.SetField(fader, "fader", Ui("Fader", canvas, Vector2.zero, new Vector2(1920f, 1080f)).gameObject.AddComponent<Image>());

        // The same straight rail Rail builds at x = 0, from z = 0 to z = 100.
        GameObject rail = new GameObject("Rail");
        SplineContainer container = rail.AddComponent<SplineContainer>();
        container.Spline.Add(new BezierKnot(new float3(0f, 0f, 0f)));
        container.Spline.Add(new BezierKnot(new float3(0f, 0f, 100f)));
        GameObject trolleyObject = new GameObject("Trolley");
        trolleyObject.SetActive(false);
        SplineAnimate engine = trolleyObject.AddComponent<SplineAnimate>();
        engine.PlayOnAwake = false;
        engine.Container = container;
        engine.Duration = 10f;
        Trolley_MovementAnimation trolley = trolleyObject.AddComponent<Trolley_MovementAnimation>();
        EngineHost.SetField(trolley, "trainEngine", engine);
        EngineHost.SetField(trolley, "trolley", new GameObject("Body").transform);
        EngineHost.SetField(trolley, "speed", 1f);
        EngineHost.SetField(trolley, "actionToTriggerOnStop", new UnityEvent());
        Sound_SoundPlayer sound = trolleyObject.AddComponent<Sound_SoundPlayer>();
        EngineHost.SetField(sound, "audios", new GMAudios[0]);
        EngineHost.SetField(trolley, "sound", sound);
        // The trolley object is activated only after its engine, movement and sound fields are
        // set.
        trolleyObject.SetActive(true);

        InGameMasters_LevelFlowController flow = canvas.gameObject.AddComponent<InGameMasters_LevelFlowController>();
        EngineHost.SetField(flow, "descriptionShower", shower);
        EngineHost.SetField(flow, "imageFader", fader);
        EngineHost.SetField(flow, "trolley", trolley);
        // The canvas is activated last, so the flow controller wakes with all three references
        // set.
        canvas.gameObject.SetActive(true);
        return flow;
    }

    /// <summary>Boots and plays the stage at the given place in the stage list, past its description.</summary>
    protected InGameMasters_LevelFlowController PlayStage(int stage)
    {
        Boot();
        InGameMasters_LevelFlowController flow = null;
        // The scene builder makes the stage scene only for the requested stage name and keeps its
        // flow controller.
        EngineHost.SceneBuilder = scene => { if (scene == BootScene.Stages[stage]) flow = StageScene(); };
        GM_SceneLoader.instance.LoadNewScene(BootScene.Stages[stage], GM_GameDirector.GameState.Stage);
        // If the loader never asks for that scene within this second, flow stays null and the next
        // line throws.
        EngineHost.Run(1f);
        // Setting the state directly skips the description screen.
        flow.state = InGameMasters_LevelFlowController.InGameStates.InGame;
        EngineHost.GetField<Trolley_MovementAnimation>(flow, "trolley").GetOrderOfStageStarted();
        return flow;
    }

    /// <summary>A lever that switches the trolley to rail B.</summary>
    protected static (TrainControl_TrainInteraction_Lever lever, SplineAnimate engine, SplineContainer railB) Lever(bool multiUse, SplineAnimate engine = null)
    {
        // Rail B runs parallel to rail A, 5 units over at x = 5.
        SplineContainer railB = Rail("B", 5f);
        // With no engine given, a new one is made on rail A at x = 0 and activated. A given engine
        // keeps its own container as rail A.
        if (engine == null)
        {
            engine = Engine(Rail("A", 0f));
            engine.gameObject.SetActive(true);
        }
        SplineContainer railA = engine.Container;
        TrainControl_RailSwitcher switcher = Make<TrainControl_RailSwitcher>("Switcher", ("trainEngine", engine), ("railA", railA), ("railB", railB));
        UnityEvent actions = new UnityEvent();
        actions.AddListener(switcher.ChangeRail);
        AudioSource source = new GameObject("Source").AddComponent<AudioSource>();
        // The lever sound is a one-second mono clip: 44100 samples at 44100 Hz.
        source.clip = AudioClip.Create("Lever", 44100, 1, 44100, false);
        SkinnedMeshRenderer rendo = new GameObject("LeverMesh").AddComponent<SkinnedMeshRenderer>();
        rendo.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
        Transform left = new GameObject("Left").transform, right = new GameObject("Right").transform;
        // The left position keeps the identity rotation, and the right one is turned 60 degrees
        // around z.
        right.rotation = Quaternion.Euler(0f, 0f, 60f);
        TrainControl_TrainInteraction_Lever lever = Make<TrainControl_TrainInteraction_Lever>("Lever", ("multiUse", multiUse),
            ("actions", actions), ("onHover", new UnityEvent()), ("onExit", new UnityEvent()), ("lever", new GameObject("Handle").transform),
            ("leverPositions", new[] { left, right }), ("rendo", rendo), ("source", source),
            ("moveLeverCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)), ("stuckLeverCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)));
        return (lever, engine, railB);
    }

    protected static Sound_SoundPlayer Sounds(params string[] ids)
    {
        // Each id gets one 10-second mono clip (441000 samples at 44100 Hz) at full volume.
        return Make<Sound_SoundPlayer>("Sounds", ("audios", ids.Select(id => new GMAudios { id = id, volume = 1f,
            clip = new[] { AudioClip.Create(id, 441000, 1, 44100, false) } }).ToArray()));
    }

    protected static BoxCollider Trolley(GameObject trolley)
    {
        trolley.tag = "Trolley";
        BoxCollider body = trolley.AddComponent<BoxCollider>();
        body.size = new Vector3(2f, 2f, 2f);
        return body;
    }

    /// <summary>The camera that follows the trolley.</summary>
    protected static CameraFollow CameraRig(Transform target)
    {
        GameObject cam = new GameObject("Camera");
        cam.AddComponent<Camera>();
        BoxCollider bounds = new GameObject("Bounds").AddComponent<BoxCollider>();
        // One huge disabled box serves as both the movement bounds and the trolley detector.
        bounds.size = new Vector3(1000f, 1000f, 1000f);
        bounds.enabled = false;
        return Make<CameraFollow>("CameraFollow", ("cameraTrans", cam.transform), ("targetToFollow", target),
            ("movementBounds", bounds), ("trolleyDetector", bounds), ("smoothSpeed", 0.01f), ("_smoothSpeedHelper", AnimationCurve.Constant(0f, 1f, 1f)));
    }

    /// <summary>
    /// Steps frames as the physics would: a trigger the trolley's collider comes to overlap gets
    /// OnTriggerEnter once.
    /// </summary>
    protected static void Ride(float seconds, Collider trolley)
    {
        System.Collections.Generic.HashSet<Collider> touched = new System.Collections.Generic.HashSet<Collider>();
        // Steps at 60 frames per second of requested time. For example, 1 second is about 60
        // steps, with the count depending on float rounding of the sum.
        for (float t = 0f; t < seconds; t += 1f / 60f)
        {
            EngineHost.Step();
            foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
            {
                // Skips the trolley itself, disabled colliders and colliders that were already
                // entered. A collider is entered at most once per call, and no exit message is
                // ever sent.
                if (c == trolley || !c.enabled || touched.Contains(c) || !c.bounds.Intersects(trolley.bounds)) continue;
                touched.Add(c);
                EngineHost.Send(c.gameObject, "OnTriggerEnter", trolley);
            }
        }
    }

    public void Dispose()
    {
        EngineHost.Reset();
        ClearSingletons();
        // IOException also covers a missing folder (DirectoryNotFoundException), so a test that
        // never wrote data does not fail here. Other exceptions still propagate.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
