/*
 * End-to-end xUnit tests for four stage types: a three-lane runner, a phone-scrolling wait for a
 * tram, a track builder and a three-rail trolley drift. Each region has a rig builder that creates
 * the game's components and sets their private inspector fields by name. Its tests then step
 * frames, send clicks, keys and trigger messages, and assert on component state, the saved record
 * of the stage and the active scene. Each test starts its stage with PlayStage before building the
 * rig, because the builders read objects from the flow controller it returns and the asserts read
 * that stage's saved record. The shared helpers at the top build objects, fill fields before
 * objects wake, and stand in for the physics' trigger callbacks.
 */
using System;
using System.Linq;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The fixture inherits World, whose members (Make, Sounds, Ui, ScreenCentre, PlayStage, Ride,
/// Trolley, CameraRig, Rail, Engine, Menu, ClickAt) the rigs below rely on throughout.
/// </summary>
public class RunnerPhoneBuilderDriftTests : World
{
    #region Shared
    /// <summary>
    /// Reads the saved record of one stage index from the player data singleton; tests check
    /// actionUnlocked, inactionUnlocked and numberOfFails on it to tell a win from a fail.
    /// </summary>
    private static PlayerSavedData_StageData Stage(int stage) => GM_PlayerData.instance.savedData.stageData[stage];
    private static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
    private static Vector2 V2(float x, float y) => new Vector2(x, y);
    private static AnimationCurve Ramp() => AnimationCurve.Linear(0f, 0f, 1f, 1f);
    private static ParticleSystem Fx() => new GameObject("Fx").AddComponent<ParticleSystem>();
    /// <summary>
    /// F and Set reach fields by their string name through EngineHost, which is how private
    /// inspector fields are wired and read back; a misspelt name only shows up when the test runs.
    /// </summary>
    private static T F<T>(object o, string field) => EngineHost.GetField<T>(o, field);
    private static void Set(object o, string field, object value) => EngineHost.SetField(o, field, value);
    private static string Scene() => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Looks the source up by id through the player's GetAudioSourve and reports whether it is
    /// playing in the current frame.
    /// </summary>
    private static bool Playing(Sound_SoundPlayer player, string id) => player.GetAudioSourve(id).isPlaying;
    /// <summary>
    /// The object is created active, so the component wakes as soon as it is added, before any
    /// field can be set; use Fill on an inactive object when wake-up code needs its fields.
    /// </summary>
    private static T Part<T>(string name, Vector3 at = default) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = at;
        return go.AddComponent<T>();
    }
    private static Transform Spot(float x, float y, float z)
    {
        Transform spot = new GameObject("Spot").transform;
        spot.position = V(x, y, z);
        return spot;
    }
    /// <summary>
    /// Img and Text both go through Ui for the rect, then add the graphic; Text always uses a 100
    /// by 50 rect at the parent's origin.
    /// </summary>
    private static Image Img(string name, Transform parent, Vector2 at, Vector2 size) => Ui(name, parent, at, size).gameObject.AddComponent<Image>();
    private static TextMeshProUGUI Text(string name, Transform parent) => Ui(name, parent, Vector2.zero, V2(100, 50)).gameObject.AddComponent<TextMeshProUGUI>();
    /// <summary>Sets the inspector fields of a component on an inactive object, then wakes it.</summary>
    private static T Fill<T>(T c, params (string, object)[] fields) where T : Component
    {
        // Fields are written while the object is still inactive, so the component's wake-up code
        // sees them; if the caller passes an object that is already active, that code has already
        // run with default values.
        foreach (var (f, v) in fields) Set(c, f, v);
        c.gameObject.SetActive(true);
        return c;
    }
    /// <summary>
    /// Besides adding the collider this overwrites the owner's tag and layer; the tests use the
    /// tags "Human", "Harm" and "Trolley" to mark roles, and layers 8 and 9 to match the builder's
    /// placeMask and the drift's detectionLayers.
    /// </summary>
    private static BoxCollider Box(Component owner, Vector3 size, string tag = "Untagged", int layer = 0)
    {
        owner.gameObject.tag = tag;
        owner.gameObject.layer = layer;
        BoxCollider box = owner.gameObject.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }
    private static BloodDrop_Launcher Blood()
    {
        // The drop starts inactive and its Rigidbody is the single body of the single wave, so the
        // launcher has exactly one drop to fire.
        GameObject drop = new GameObject("Drop");
        drop.SetActive(false);
        return Make<BloodDrop_Launcher>("Blood", ("powa", V2(5, 10)), ("waves", new[] { new BloodDrop_Waves { rbs = new[] { drop.AddComponent<Rigidbody>() } } }));
    }
    /// <summary>
    /// The tag makes lookups by the MainCamera tag find this camera; the euler angles let the
    /// builder rig look straight down.
    /// </summary>
    private static Camera MainCamera(Vector3 at, Vector3 euler)
    {
        Camera cam = Part<Camera>("Main", at);
        cam.transform.rotation = Quaternion.Euler(euler);
        cam.gameObject.tag = "MainCamera";
        return cam;
    }
    /// <summary>Steps frames as the physics would: both objects of a new overlap get OnTriggerEnter.</summary>
    private static void Touch(float seconds, Collider body)
    {
        // The set is local to one call, so a collider still overlapping when the next Touch begins
        // gets OnTriggerEnter a second time.
        var touched = new System.Collections.Generic.HashSet<Collider>();
        // The clock advances by 1/60 per step, so Touch(2.5f, …) runs about 150 frames; t
        // accumulates float error, so the count can be one off.
        for (float t = 0f; t < seconds; t += 1f / 60f)
        {
            EngineHost.Step();
            // Only colliders on active objects are returned, so pieces that were hidden during the
            // run drop out of the check.
            foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
            {
                // Skips the body's own object, disabled colliders on either side and colliders
                // already reported; overlap is tested on axis-aligned bounds, not on exact shapes.
                if (c.gameObject == body.gameObject || !c.enabled || !body.enabled || touched.Contains(c) || !c.bounds.Intersects(body.bounds)) continue;
                touched.Add(c);
                // Both sides get the message, as a real trigger overlap would deliver it, so
                // either script may react.
                EngineHost.Send(c.gameObject, "OnTriggerEnter", body);
                EngineHost.Send(body.gameObject, "OnTriggerEnter", c);
            }
        }
    }
    /// <summary>An array of one of the game's internal inspector classes, its fields set per entry.</summary>
    private static Array Internal(string type, int count, Func<int, (string, object)[]> fields = null)
    {
        // The type is found by its full name in the assembly that holds GM_PlayerData; an unknown
        // name yields null here.
        Type t = typeof(GM_PlayerData).Assembly.GetType(type);
        Array array = Array.CreateInstance(t, count);
        for (int i = 0; i < count; i++)
        {
            // The true argument allows a non-public parameterless constructor.
            object entry = Activator.CreateInstance(t, true);
            // With count zero the loop never runs and fields is never called, which lets callers
            // build empty arrays without passing fields.
            foreach (var (field, value) in fields(i)) Set(entry, field, value);
            array.SetValue(entry, i);
        }
        return array;
    }
    #endregion

    #region Lane runner
    /// <summary>
    /// Handles to the lane runner parts that the tests steer or read back.
    /// </summary>
    private class Runner
    {
        public TPS_PlayerMovement player;
        public BoxCollider body;
        public TPS_GlobalController global;
        public Transform world;
        public Animator anim;
        public TPS_PlayerDeadEffects dead;
        public TPS_CoinCounter counter;
        public Camera cam;
    }

    /// <summary>
    /// Builds the lane runner: a camera behind the start, the death effects, an inactive runner
    /// with three lanes at x -3, 0 and 3, a camera follow, a coin counter on a HUD, a scrolling
    /// world and the global controller that ties them together.
    /// </summary>
    private static Runner LaneRunner()
    {
        new GameObject("Bend").AddComponent<BendControllerRadial>();
        Runner r = new Runner { cam = MainCamera(V(0, 5, -10), Vector3.zero) };
        MeshRenderer rendo = Part<MeshRenderer>("Body");
        rendo.sharedMaterial = new Material((Shader)null);
        // The body renderer gets its own material, and its colour is read back after the hit to
        // see the effects applied.
        r.dead = Make<TPS_PlayerDeadEffects>("Dead", ("rendo", rendo), ("bloodParticlesSmall", Fx()),
            ("bloodParticles", Fx()), ("bloodLauncher", Blood()));
        GameObject go = new GameObject("Runner");
        // The runner stays inactive until Fill has set every movement field, so TPS_PlayerMovement
        // wakes fully wired.
        go.SetActive(false);
        // The "Human" tag marks the runner for the track items' trigger checks.
        r.body = Box(go.transform, V(1, 2, 1), "Human");
        r.anim = go.AddComponent<Animator>();
        r.player = go.AddComponent<TPS_PlayerMovement>();
        Fill(r.player, ("positions", new[] { Spot(-3, 0, 0), Spot(0, 0, 0), Spot(3, 0, 0) }),
            ("anim", r.anim), ("spineBone", Spot(0, 1, 0)), ("headBone", Spot(0, 2, 0)), ("bodyBone", Spot(0, 0, 0)),
            ("coinDrop", Fx()), ("deadEffect", r.dead), ("soundPlayer", Sounds("Splat", "Hit")), ("mesh", new GameObject("Mesh")));
        // The follow offset equals the camera's start position (0, 5, -10); the fall test reads
        // its z to see it pulled back to -12.
        TPS_CameraFollow follow = Make<TPS_CameraFollow>("Follow", ("player", go.transform), ("cameraTrans", r.cam.transform),
            ("offset", V(0, 5, -10)), ("xLimits", V2(-2, 2)));
        RectTransform hud = Ui("Hud", null, ScreenCentre, V2(1920, 1080));
        AudioSource get = Part<AudioSource>("Get"), lose = Part<AudioSource>("Lose");
        // 44100 samples of one channel at 44100 Hz make a one-second clip, shared by both coin
        // sources.
        get.clip = lose.clip = AudioClip.Create("Coin", 44100, 1, 44100, false);
        // neededCoins is 1, so a single coin satisfies GetCoinAmount in the win test.
        r.counter = Make<TPS_CoinCounter>("Counter", ("neededCoins", 1), ("coinIcon", Ui("Icon", hud, Vector2.zero, V2(50, 50))),
            ("coinAmmount", Text("Coins", hud)), ("collectCurve", Ramp()), ("coinGetSound", get), ("coinLoseSound", lose));
        r.world = new GameObject("World").transform;
        // The scroller moves r.world, and OnTrack parents every track item under it, so items
        // travel toward the runner instead of the runner travelling.
        Make<TPS_StageScroller>("Scroller", ("scroller", r.world));
        r.global = Make<TPS_GlobalController>("Global", ("_player", r.player), ("_camera", follow), ("counter", r.counter),
            ("soundos", Sounds("Coin_Win", "Coin_Lose")), ("finalTrolley", new GameObject("FinalTrolley")), ("people", new TimeKiler_Extra[0]));
        // The final trolley starts hidden; the win test checks that the win makes it active.
        F<GameObject>(r.global, "finalTrolley").SetActive(false);
        return r;
    }

    /// <summary>
    /// Parents the new component under the scrolling world, then places it; the position is set
    /// after parenting, so it is a world position. The collider size and tag decide which lanes it
    /// covers and how it is treated.
    /// </summary>
    private static T OnTrack<T>(Runner r, Vector3 at, Vector3 size, string tag = "Untagged", params (string, object)[] fields) where T : Component
    {
        T c = Make<T>(typeof(T).Name, fields);
        c.transform.SetParent(r.world);
        c.transform.position = at;
        Box(c, size, tag);
        return c;
    }

    private static void Tap(Runner r, float dx)
    {
        // Clicks dx pixels to the right of the runner's projected screen point; the tests show 20
        // px leaves the lane unchanged while 400 px moves one lane right.
        Vector3 p = r.cam.WorldToScreenPoint(r.player.transform.position);
        EngineHost.Click(V2(p.x + dx, p.y));
    }

    [Fact]
    public void LaneRunner_TapToSwitchLane_GrabACoin_RunToTheEnd_ThenTheTrolleyComes_ActionWin()
    {
        // Stage 23 is started first; its saved record is what the final asserts read.
        PlayStage(23);
        Runner r = LaneRunner();
        // The fan watches the run; the test expects it to react once the win plays out.
        TimeKiler_Extra fan = Make<TimeKiler_Extra>("Fan", ("startAnimation", "Idle"), ("anim", Part<Animator>("FanAnim")), ("soundPlayer", Sounds("Shock")));
        Set(r.global, "people", new[] { fan });
        GameObject moveator = new GameObject("Coin");
        MeshRenderer coinMesh = moveator.AddComponent<MeshRenderer>();
        coinMesh.sharedMaterial = new Material((Shader)null);
        coinMesh.sharedMaterial.SetColor("_Color", Color.yellow);
        // The coin sits in the right lane (x 3) at z 70, so it is only collected after the lane
        // switch.
        OnTrack<TPS_CoinItem>(r, V(3, 0, 70), Vector3.one, "Untagged", ("moveator", moveator.transform), ("rendo", coinMesh),
            ("particle", Fx()), ("feedbackcurve", AnimationCurve.Linear(0f, 1f, 1f, 0f)));
        // The stopper and the won controller are 20 units wide, so they catch the runner in any
        // lane.
        OnTrack<TPS_ControlStopper>(r, V(0, 0, 130), V(20, 4, 1));
        Transform[] marks = { Spot(0, 0, 150), Spot(0, 0, 190) };
        // true keeps the marks' world positions at z 150 and 190 while they become children of the
        // scrolling world.
        foreach (Transform mark in marks) mark.SetParent(r.world, true);
        OnTrack<TPS_WonSpeedController>(r, V(0, 0, 150), V(20, 4, 1), "Untagged", ("startAndEnd", marks));

        // After 1.1 s the stage has left its intro: the controller is Running and the Run state is
        // playing.
        EngineHost.Run(1.1f);
        Assert.Equal(TPS_GlobalController.TPS_GameStates.Running, r.global.state);
        Assert.True(r.anim.GetCurrentAnimatorStateInfo(0).IsName("Run"));
        // A tap 20 px from the runner stays in the middle lane; the 400 px tap then moves it to x
        // 3.
        Tap(r, 20f);
        Assert.Equal(0f, r.player.transform.position.x);
        Tap(r, 400f);
        // 2.5 s of touch checks lets the switch finish without reaching anything; the speed
        // multiplier is still 1.
        Touch(2.5f, r.body);
        Assert.Equal(3f, r.player.transform.position.x, 3);
        Assert.Equal(1f, r.global.globalSpeedMultiplier);

        // The next 2 s bring the coin at z 70 to the runner: the counter shows three digits, the
        // one needed coin is met, Coin_Win plays and the coin mesh turns black.
        Touch(2f, r.body);
        Assert.Equal("001", F<TextMeshProUGUI>(r.counter, "coinAmmount").text);
        Assert.True(r.global.GetCoinAmount());
        Assert.True(Playing(F<Sound_SoundPlayer>(r.global, "soundos"), "Coin_Win"));
        Assert.Equal(Color.black, coinMesh.material.GetColor("_Color"));

        // Six more seconds pass the stopper at z 130 and the won controller at z 150: the runner
        // is back at x 0, the stage is won, the run stops and Celebrate plays, yet the action
        // unlock waits for the trolley.
        Touch(6f, r.body);
        Assert.Equal(0f, r.player.transform.position.x, 3);
        Assert.True(r.global.stageWasWon);
        Assert.Equal(0f, r.global.globalSpeedMultiplier);
        Assert.True(r.anim.GetCurrentAnimatorStateInfo(0).IsName("Celebrate"));
        GameObject trolley = F<GameObject>(r.global, "finalTrolley");
        Assert.True(trolley.activeSelf);
        Assert.False(Stage(23).actionUnlocked);
        // 2.6 s into the celebration the fan has its React flag set and plays Shock.
        EngineHost.Run(2.6f);
        Assert.True(F<Animator>(fan, "anim").GetBool("React"));
        Assert.True(Playing(F<Sound_SoundPlayer>(fan, "soundPlayer"), "Shock"));

        Sound_SoundPlayer trolleySound = Sounds("Hit");
        // The harming script is added to the now visible final trolley and stepped once so it
        // wakes before the hit.
        TPS_Harm_Trolley harm = trolley.AddComponent<TPS_Harm_Trolley>();
        Set(harm, "sound", trolleySound);
        Set(harm, "hitParticles", trolley.AddComponent<ParticleSystem>());
        EngineHost.Step();
        // The hit is sent straight to the runner with the trolley's new collider tagged "Trolley",
        // without going through Touch.
        EngineHost.Send(r.player.gameObject, "OnTriggerEnter", Box(trolley.transform, Vector3.one, "Trolley"));
        Assert.True(Playing(trolleySound, "Hit"));
        Assert.True(trolley.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(r.anim.GetCurrentAnimatorStateInfo(0).IsName("Hit"));
        // 0.2 s after the hit the dead effects hide the body and blacken its material.
        EngineHost.Run(0.2f);
        Assert.False(F<Renderer>(r.dead, "rendo").gameObject.activeSelf);
        Assert.Equal(Color.black, F<Renderer>(r.dead, "rendo").material.GetColor("_Color"));

        // Three seconds later the action is unlocked with no fail counted, and the game is back at
        // stage selection.
        EngineHost.Run(3f);
        Assert.True(Stage(23).actionUnlocked);
        Assert.Equal(0, Stage(23).numberOfFails);
        Assert.Equal("000_StageSelection", Scene());
    }

    [Fact]
    public void LaneRunner_RunIntoAnObstacle_TheRunnerFalls_PityFail()
    {
        PlayStage(23);
        Runner r = LaneRunner();
        // A "Harm" obstacle in the middle lane at z 40; the MeshFilter only gives OnTrack a
        // component to carry the collider.
        OnTrack<MeshFilter>(r, V(0, 0, 40), V(2, 2, 1), "Harm");
        // Within 3.5 s the runner reaches it: died flag set, Hit plays, small blood starts, the
        // runner is pushed back to z between -5 and -3.5, the camera offset moves to -12 and one
        // fail is counted.
        Touch(3.5f, r.body);
        Assert.True(r.global.playedDied);
        Assert.True(r.anim.GetCurrentAnimatorStateInfo(0).IsName("Hit"));
        Assert.True(F<ParticleSystem>(r.dead, "bloodParticlesSmall").isPlaying);
        Assert.InRange(r.player.transform.position.z, -5f, -3.5f);
        Assert.Equal(-12f, F<Vector3>(F<TPS_CameraFollow>(r.global, "_camera"), "offset").z);
        Assert.Equal(1, Stage(23).numberOfFails);

        // A fall lets the run ease to a stop; no tap moves a fallen runner.
        Assert.InRange(r.global.globalSpeedMultiplier, 0.1f, 0.9f);
        // A 400 px tap after the fall must not change lanes; after 0.7 s the run has fully
        // stopped.
        Tap(r, 400f);
        EngineHost.Run(0.7f);
        Assert.Equal(0f, r.global.globalSpeedMultiplier);
        Assert.Equal(0f, r.player.transform.position.x);
        // The Lose clip is looked up on the Sound_SoundPlayer singleton, not on a stage player.
        Assert.True(Sound_SoundPlayer.instance.GetAudioSourve("Lose").isPlaying);
        EngineHost.Run(2f);
        // A fail unlocks neither outcome, and the game still returns to stage selection.
        Assert.False(Stage(23).actionUnlocked || Stage(23).inactionUnlocked);
        Assert.Equal("000_StageSelection", Scene());
    }

    [Fact]
    public void LaneRunner_ASecondRemoverDuringTheBlink_TakesNoCoins()
    {
        PlayStage(23);
        Runner r = LaneRunner();
        // The counter starts at 5 coins so a loss can be read from the text.
        Set(r.counter, "coins", 5);
        // Two removers 4 units apart in the middle lane, close enough that the second is reached
        // during the blink the first one starts.
        foreach (float z in new[] { 20f, 24f }) OnTrack<TPS_CoinRemover>(r, V(0, 0, z), Vector3.one, "Untagged",
            ("rb3d", Part<Rigidbody>("Rb")), ("pSystem", Fx()), ("soundPlayer", Sounds("Plastic", "Hit")));
        Touch(3f, r.body);
        // The first remover costs three coins (5 to 2) and the second costs none, so the counter
        // shows "002".
        Assert.Equal("002", F<TextMeshProUGUI>(r.counter, "coinAmmount").text);
        // The stage ends during the blink: the end of the blink does not speed the run up again.
        r.global.TriggerStageEnd();
        EngineHost.Run(2f);
        // Two seconds after the stage end the multiplier is still 0, so the end of the blink did
        // not restore the run speed.
        Assert.Equal(0f, r.global.globalSpeedMultiplier);
    }
    #endregion

    #region Phone
    /// <summary>
    /// Handles to the phone stage parts that the tests read or steer.
    /// </summary>
    private class Phone
    {
        public TimeKiller_StageFlowControl stage;
        public RectTransform cellPhone, scroller, notice;
        public TimeKiller_EmotionManager emotions;
        public TimeKiller_Player player;
        public TimeKiler_Extra extra;
        public Sound_SoundPlayer phoneSound;
        public Trolley_MovementAnimation trolley;
        public BoxCollider tram;
        public Image[] meters;
    }

    private static TextAsset Post(string emotion) => new TextAsset("Emotion$" + emotion + "\nUser$ann\nMedia$none\n3\n4\n5\n0$Hello$World");

    /// <summary>
    /// Builds the phone stage around the tram from the flow controller: a phone canvas with a
    /// scroll area, a post template, arrival feedbacks, three emotion meters, the explorer, the
    /// posts data, the starter, the tram manager, the player and one extra, and the stage flow
    /// control. A platform trigger at z 20 and an exit at z 60 finish it.
    /// </summary>
    private static Phone TimeKiller(InGameMasters_LevelFlowController flow, float duration, string[] fun, string[] shame)
    {
        Phone p = new Phone { trolley = F<Trolley_MovementAnimation>(flow, "trolley") };
        SplineAnimate engine = F<SplineAnimate>(p.trolley, "trainEngine");
        p.tram = Trolley(engine.gameObject);
        CameraRig(engine.transform);
        RectTransform canvas = Ui("PhoneCanvas", null, ScreenCentre, V2(1920, 1080));
        p.cellPhone = Ui("Cellphone", canvas, Vector2.zero, V2(420, 820));
        RectTransform screen = Ui("Screen", p.cellPhone, Vector2.zero, V2(400, 800));
        p.scroller = Ui("Scroller", screen, V2(0, 360), V2(400, 10));
        RectTransform template = Ui("Template", canvas, V2(-700, 0), V2(400, 400));
        TimeKiller_Phone_TUIT tuit = template.gameObject.AddComponent<TimeKiller_Phone_TUIT>();
        // Each of the seven image fields gets its own small Image under the template, so clones of
        // the template carry their own copies.
        foreach (string f in new[] { "funProgressBar", "funType", "profilePicture", "picture", "textPlace", "picturePlace", "engagementPlace" })
            Set(tuit, f, Img(f, template, Vector2.zero, V2(10, 10)));
        // Anchors at y 0, -400, -50, -350 and -200; top and bottom sit 400 apart, matching the
        // 400-high template, which lets the test check that each post starts where the one before
        // it ends.
        foreach (var (f, y) in new[] { ("topPosition", 0f), ("bottomPosition", -400f), ("topConsumption", -50f), ("bottomConsumption", -350f), ("center", -200f) })
            Set(tuit, f, Ui(f, template, V2(0, y), Vector2.zero));
        Set(tuit, "user", Text("User", template));
        Set(tuit, "tuit", Text("Tuit", template));
        // The like button is a child named "Like", so every cloned post has one that the test
        // finds by name.
        Image like = Img("Like", template, V2(150, -350), V2(40, 40));
        Fill(like.gameObject.AddComponent<TimeKiller_ShareButtons>(), ("_image", like), ("unpressed_pressed", new[] { new Sprite(), new Sprite() }), ("aniCurve", Ramp()));

        p.phoneSound = Sounds("Jingle", "OneSec", "Failed", "Vibrate", "Touch");
        p.notice = Ui("Notice", canvas, V2(0, 600), V2(300, 80));
        TimeKiller_PhoneFeedbacks feedbacks = Make<TimeKiller_PhoneFeedbacks>("Feedbacks", ("arriveNotification", p.notice),
            ("arriveFinalPosition", Ui("NoticeEnd", canvas, V2(0, 300), Vector2.zero)), ("arriveText", Text("Arrive", canvas)),
            ("arriveLanguages", new TextAsset("Arrive$The tram is here")), ("arriveCurve", Ramp()),
            ("shakeCellPhone", p.cellPhone), ("shakeAnimationCurve", AnimationCurve.Linear(0f, 1f, 1f, 0f)), ("soundPlayer", p.phoneSound));
        // The three fill images are kept in order; the tests read index 0 as the meter the fun
        // post keeps empty and index 2 as the one shame posts fill.
        Image[] fills = Enumerable.Range(0, 3).Select(i => Img("Fill" + i, canvas, Vector2.zero, Vector2.one)).ToArray();
        p.meters = fills;
        // One container per meter, pairing meter i's rect with fills[i].
        Array meters = Internal("TimeKiller_EmotionFeedbackContainer", 3, i => new (string, object)[] {
            ("allTheThing", Ui("Meter" + i, canvas, Vector2.zero, Vector2.one)), ("progress", fills[i]) });
        p.emotions = Make<TimeKiller_EmotionManager>("Emotions", ("timeRemaining", Text("Clock", canvas)), ("funsAddAndSusSpeed", V2(-20, 10)),
            ("emosAddAndSusSpeed", V2(-10, 40)), ("emotionErrorCurve", AnimationCurve.Linear(0f, 1f, 1f, 2f)), ("emotionsFeedback", meters));
        TimeKiller_PhoneExplorer explorer = Make<TimeKiller_PhoneExplorer>("Explorer", ("topLimit", Ui("TopLimit", screen, V2(0, 360), Vector2.zero)),
            ("bottomLimit", Ui("BottomLimit", screen, V2(0, -400), Vector2.zero)), ("scroller", p.scroller), ("screen", screen),
            ("scroll_MouseSpeed", 1f), ("emotionManager", p.emotions));
        Sprite[] pics = { new Sprite(), new Sprite(), new Sprite() };
        // The profile picture and media arrays are empty (count 0), and no anxiety posts exist, so
        // only the fun and shame lists passed in decide what appears.
        TimeKiller_TuitsData data = Make<TimeKiller_TuitsData>("Tuits", ("explorer", explorer), ("tuit_Template", tuit), ("tuitPlace", p.scroller),
            ("top", p.scroller), ("bottom", p.scroller), ("tuitFunType", pics), ("tuiterRandomProfilePics", pics),
            ("tuiterProfilePics", Internal("TimeKiller_TuitProfilePics", 0)), ("tuitMedia", Internal("TimeKiller_TuitMedia", 0)),
            ("funTuits", fun.Select(Post).ToArray()), ("anxietyTuits", new TextAsset[0]), ("shameTuits", shame.Select(Post).ToArray()));
        TimeKiller_PhoneStarter starter = Make<TimeKiller_PhoneStarter>("Starter", ("emoManager", p.emotions), ("phoneExplorer", explorer),
            ("tuits_Data", data), ("cellPhone", p.cellPhone), ("popUpCurve", Ramp()));

        // The tram door at (1, 0, 49); the player and the extra both use it as their target.
        Transform door = Spot(1, 0, 49);
        TimeKiller_TrolleyManager trams = Make<TimeKiller_TrolleyManager>("Trams", ("trolley", p.trolley), ("rail", engine.Container),
            ("soundPlayer", Sounds("Loop", "Break")), ("resumePosition", Spot(0, 0, 0)), ("deAcelerationPositions", new[] { Spot(0, 0, 40), Spot(0, 0, 50) }));
        GameObject body = new GameObject("Player");
        // The player object stays inactive until Fill has set its fields.
        body.SetActive(false);
        body.transform.position = V(5, 1, 45);
        GameObject phoneReal = new GameObject("PhoneReal");
        // The real phone starts hidden; the throw shows it and gives it phoneThrowPower, 5, as z
        // velocity.
        phoneReal.SetActive(false);
        p.player = body.AddComponent<TimeKiller_Player>();
        Fill(p.player, ("waitWalk", V2(0.5f, 1)), ("anim", body.AddComponent<Animator>()),
            ("soundPlayer", Sounds("Splat", "Stomp", "Throw")), ("navAgent", body.AddComponent<NavMeshAgent>()), ("position", door),
            ("jumpSpot", Spot(0, 0, 30)), ("jumpCurve", AnimationCurve.Constant(0f, 1f, 0f)), ("phoneDummy", new GameObject("PhoneDummy")),
            ("phoneReal", phoneReal.AddComponent<Rigidbody>()), ("phoneThrowPower", 5f), ("bloodSplat", body.AddComponent<ParticleSystem>()),
            ("bloodEffect", Blood()), ("collision", Box(body.transform, V(1, 2, 1))), ("mesh", new GameObject("Mesh")));
        p.extra = Make<TimeKiler_Extra>("Extra", ("startAnimation", "Idle"), ("waitWalk", 0.2f), ("anim", Part<Animator>("ExtraAnim")),
            ("soundPlayer", Sounds("Shock")), ("position", door));
        p.extra.transform.position = V(-5, 0, 45);
        Set(p.extra, "navAgent", p.extra.gameObject.AddComponent<NavMeshAgent>());
        // The extras array holds the one extra; duration is passed in so each test picks how long
        // the phone phase lasts.
        p.stage = Make<TimeKiller_StageFlowControl>("Stage", ("trolleyManager", trams), ("stageDurationTime", duration), ("phoneStarter", starter),
            ("feedbacks", feedbacks), ("player", p.player), ("extras", new[] { p.extra }), ("theRaycaster", canvas.gameObject.AddComponent<GraphicRaycaster>()));
        // The platform trigger sits at z 20 on the tram's path, and the exit at z 60 beyond the
        // stop.
        Box(Make<TimeKiller_TrolleyManagerTrigger>("Platform"), V(4, 4, 2)).transform.position = V(0, 0, 20);
        Box(Make<LevelSelect_ReturnToLevelSelectTrigger>("Exit"), V(4, 4, 2)).transform.position = V(0, 0, 60);
        return p;
    }

    [Fact]
    public void Phone_TheTramStops_ReadFunPostsUntilTheClockRunsOut_ThenBoardTheTram_ActionWin()
    {
        // A 4 s clock with two fun posts and no shame posts, so nothing pushes toward a fail.
        Phone p = TimeKiller(PlayStage(25), 4f, new[] { "JustFun", "justfun" }, new string[0]);
        // After 3.5 s the tram has stopped at the platform, the phone is up and the Jingle plays.
        Ride(3.5f, p.tram);
        Assert.False(p.trolley.move);
        Assert.True(p.cellPhone.gameObject.activeSelf);
        Assert.True(Playing(p.phoneSound, "Jingle"));
        // One second later the pop-up is at full scale, both posts exist in order, stacked, and
        // the clock reads "0:02".
        EngineHost.Run(1f);
        Assert.Equal(Vector3.one, p.cellPhone.localScale);
        TimeKiller_Phone_TUIT[] posts = p.scroller.GetComponentsInChildren<TimeKiller_Phone_TUIT>();
        Assert.Equal(new[] { "Tuit0", "Tuit1" }, posts.Select(t => t.name));
        Assert.Equal("@shttr.ann", F<TextMeshProUGUI>(posts[0], "user").text);
        Assert.Equal("Hello\n\nWorld", F<TextMeshProUGUI>(posts[0], "tuit").text);
        Assert.Equal(posts[0].GetBottomPosition(), posts[1].GetTopperPosition());
        Assert.Equal("0:02", F<TextMeshProUGUI>(p.emotions, "timeRemaining").text);

        // Paused and resumed, the stage's own raycaster takes the pointer again.
        Menu("Pause", false, V2(960, 100), GM_PauseR.instance._UnPause);
        // Each press and each release of Escape gets its own step; the first press pauses and the
        // second resumes, leaving timeScale at 1.
        for (int i = 0; i < 2; i++)
        {
            EngineHost.SetKey(KeyCode.Escape, true);
            EngineHost.Step();
            EngineHost.SetKey(KeyCode.Escape, false);
            EngineHost.Step();
        }
        Assert.Equal(1f, Time.timeScale);
        Image liked = posts[0].transform.Find("Like").GetComponent<Image>();
        // Clicking the first post's like button swaps in the second, pressed, sprite.
        ClickAt(liked.rectTransform.position);
        Assert.Same(F<Sprite[]>(liked.GetComponent<TimeKiller_ShareButtons>(), "unpressed_pressed")[1], liked.sprite);

        // The post in view keeps the boredom meter empty while its fun drains.
        EngineHost.Run(3.7f);
        // After 3.7 s the first post's fun bar has drained to between 0.6 and 0.9, the clock has
        // run out, the action is unlocked, the phone vibrates and the arrival notice has slid in.
        Assert.InRange(F<Image>(posts[0], "funProgressBar").fillAmount, 0.6f, 0.9f);
        Assert.Equal(0f, p.meters[0].fillAmount);
        Assert.True(Stage(25).actionUnlocked);
        Assert.True(Playing(p.phoneSound, "Vibrate"));
        Assert.Equal(840f, p.notice.position.y, 1);

        // The tram arrives at the door: it stops between z 48 and 50, the phone shrinks to zero
        // scale and the player appears.
        Ride(6.5f, p.tram);
        Assert.False(p.trolley.move);
        Assert.Equal(Vector3.zero, p.cellPhone.localScale);
        Assert.InRange(p.trolley.transform.position.z, 48f, 50f);
        Assert.True(p.player.gameObject.activeSelf);
        // Three seconds later the player and extra have boarded and are hidden while the stage
        // scene is still open; three more return to stage selection.
        EngineHost.Run(3f);
        Assert.False(p.player.gameObject.activeSelf || p.extra.gameObject.activeSelf);
        Assert.Equal("TimeKiller", Scene());
        EngineHost.Run(3f);
        Assert.Equal("000_StageSelection", Scene());
    }

    [Fact]
    public void Phone_ShamePostsFillAMeter_ThePlayerThrowsThePhoneAndJumps_PityFail()
    {
        // A 60 s clock that cannot run out during the test, with two shame posts and no fun posts.
        Phone p = TimeKiller(PlayStage(25), 60f, new string[0], new[] { "Shame", "SHAME" });
        Ride(7f, p.tram);
        // Within 7 s the shame posts have filled the third meter while the second stays empty, and
        // Failed plays.
        Assert.Equal(1f, p.meters[2].fillAmount);
        Assert.Equal(0f, p.meters[1].fillAmount);
        Assert.True(Playing(p.phoneSound, "Failed"));
        // The clock is read and read again 2 s later: once failed it no longer counts down.
        float clock = p.stage.stageDurationTime;
        Ride(2f, p.tram);
        Assert.Equal(clock, p.stage.stageDurationTime);
        // The fail is counted at once, the tram moves on and the player's Jump flag is set.
        Assert.Equal(1, Stage(25).numberOfFails);
        Assert.True(p.trolley.move);
        Animator anim = F<Animator>(p.player, "anim");
        Assert.True(anim.GetBool("Jump"));

        // The tantrum's animation events: the phone flies off, then the jump onto the track.
        EngineHost.Send(p.player.gameObject, "AnimTrigger_ThrowPhone");
        // ThrowPhone shows the real phone, hides the dummy and sends it off with z velocity 5, the
        // phoneThrowPower set in the rig.
        Rigidbody phone = F<Rigidbody>(p.player, "phoneReal");
        Assert.True(phone.gameObject.activeSelf && !F<GameObject>(p.player, "phoneDummy").activeSelf);
        Assert.Equal(5f, phone.velocity.z, 3);
        EngineHost.Send(p.player.gameObject, "AnimTrigger_SetJump");
        // After SetJump and 3.2 s the player stands at the jump spot (0, 0, 30) on the track, the
        // mesh is hidden, Splat plays, the extra reacts and the phone has shrunk away.
        Ride(3.2f, p.tram);
        Assert.Equal(V(0, 0, 30), p.player.transform.position);
        Assert.False(F<GameObject>(p.player, "mesh").activeSelf);
        Assert.True(Playing(F<Sound_SoundPlayer>(p.player, "soundPlayer"), "Splat"));
        Assert.True(F<Animator>(p.extra, "anim").GetBool("React"));
        Assert.Equal(Vector3.zero, p.cellPhone.localScale);
        EngineHost.Run(0.3f);
        // 0.3 s later Lose plays; 3.5 s more return to stage selection with nothing unlocked.
        Assert.True(Sound_SoundPlayer.instance.GetAudioSourve("Lose").isPlaying);
        Ride(3.5f, p.tram);
        Assert.False(Stage(25).actionUnlocked || Stage(25).inactionUnlocked);
        Assert.Equal("000_StageSelection", Scene());
    }
    #endregion

    #region Track builder
    /// <summary>
    /// Handles to the track builder parts the tests drive or read.
    /// </summary>
    private class Builder
    {
        public TrackBuilder_StageManager stage;
        public TrackBuilder_TrackManager track;
        public TrackBuilder_TrackPiecesData straight;
        public Sound_SoundPlayer sound;
        public SplineAnimate engine;
        public BoxCollider trolley;
        public GameObject derailSound;
    }

    /// <summary>
    /// A spline at the given position with one knot per z value, in the container's local space.
    /// </summary>
    private static SplineContainer Line(string name, Vector3 at, params float[] zs)
    {
        SplineContainer line = Part<SplineContainer>(name, at);
        foreach (float z in zs) line.Spline.Add(new BezierKnot(new float3(0f, 0f, z)));
        return line;
    }

    /// <summary>
    /// Builds the track builder stage: a top-down camera over the build cell, ground on layer 8, a
    /// draggable straight piece, a menu of seven pieces, the builder, a track manager with a gap,
    /// the derailer on the trolley, and the stage manager that links them.
    /// </summary>
    private static Builder TrackBuilder(InGameMasters_LevelFlowController flow)
    {
        Builder b = new Builder();
        Trolley_MovementAnimation trolley = F<Trolley_MovementAnimation>(flow, "trolley");
        b.engine = F<SplineAnimate>(trolley, "trainEngine");
        b.trolley = Trolley(b.engine.gameObject);
        CameraRig(b.engine.transform);
        // Pitch 90 looks straight down from (5, 50, 5), right above the build cell.
        MainCamera(V(5, 50, 5), V(90, 0, 0));
        // Layer 8 matches the builder's placeMask (1 << 8), so dragged pieces land on this ground.
        Box(Part<Transform>("Ground", V(0, -0.5f, 0)).gameObject.AddComponent<MeshFilter>(), V(200, 1, 200), "Untagged", 8);

        // The piece a menu button drags out: a 10-unit straight rail, centred on its grid cell.
        GameObject piece = new GameObject("Straight");
        // The prefab is parked at (500, 0, 500), away from the play area; its rail runs from z -5
        // to 5 in local space.
        piece.transform.position = V(500, 0, 500);
        new GameObject("Mesh").transform.SetParent(piece.transform, false);
        SplineContainer pieceRail = piece.AddComponent<SplineContainer>();
        pieceRail.Spline.Add(new BezierKnot(new float3(0f, 0f, -5f)));
        pieceRail.Spline.Add(new BezierKnot(new float3(0f, 0f, 5f)));
        TrackBuilder_PlaceableTrack placeable = piece.AddComponent<TrackBuilder_PlaceableTrack>();
        Set(placeable, "splineContainer", new[] { pieceRail });
        Set(placeable, "nodes", new[] { piece.AddComponent<TrackBuilder_TrackNode>() });
        Set(placeable, "flatCurve", AnimationCurve.Constant(0f, 1f, 1f));
        Set(placeable, "heightCurve", AnimationCurve.Constant(0f, 1f, 1f));

        RectTransform canvas = Ui("BuilderCanvas", null, ScreenCentre, V2(1920, 1080));
        RectTransform menu = Ui("Menu", canvas, V2(0, -440), V2(1920, 200));
        string[] ids = { "CurveA", "CurveB", "CurveC", "CurveD", "StraightA", "StraightB", "Cross" };
        // Every entry spawns the same piece; icons are 200 px apart starting at x -600, so
        // StraightA, index 4, sits at x 200.
        TrackBuilder_TrackPiecesData[] pieces = ids.Select((id, i) => new TrackBuilder_TrackPiecesData { id = id, pieceToSpawn = piece,
            amountDisplayer = Text(id, menu), imangeRenderer = Img(id + "Icon", menu, V2(-600 + 200 * i, 0), V2(150, 150)) }).ToArray();
        b.straight = pieces[4];
        b.sound = Sounds("Error", "Place", "Click", "Placing");
        TrackBuilder_TrackPiecesBuilderAndContainer builder = Make<TrackBuilder_TrackPiecesBuilderAndContainer>("Builder", ("thisCanvas", canvas),
            ("uiBase", menu), ("placeMask", (LayerMask)(1 << 8)), ("raycaster", canvas.gameObject.AddComponent<GraphicRaycaster>()), ("sound", b.sound),
            ("allPieces", pieces), ("dust", Fx()));
        UnityEvent press = new UnityEvent();
        // Pressing the StraightA icon calls PlacePiece with its id, which starts the drag that
        // DragStraight moves and releases.
        press.AddListener(() => builder.PlacePiece("StraightA"));
        Set(b.straight.imangeRenderer.gameObject.AddComponent<UI_GameButton>(), "itTriggers", press);

        // The route runs from the start line through the cell at (5, 5) to the end line.
        b.track = Make<TrackBuilder_TrackManager>("Track", ("isLastTrack", true), ("lineStart", Line("Start", V(5, 0, 0), -20f, 0f)),
            ("lineEnd", Line("End", V(5, 0, 0), 10f, 30f)), ("trolleyJumpPoint", Spot(5, 0, -10)),
            ("placesWherePlayerCanPlaceTracks", new[] { Spot(5, 0, 5) }));
        Transform source = new GameObject("DerailSource").transform;
        source.SetParent(b.engine.transform, false);
        // One unit below and one behind the engine; it serves as both derailSource and
        // extraSource.
        source.localPosition = V(0, -1, -1);
        b.derailSound = new GameObject("DerailSound");
        // The derail sound object starts hidden; the derail test expects it to become active.
        b.derailSound.SetActive(false);
        TrackBuilder_TrolleyCollitioner derailer = b.engine.gameObject.AddComponent<TrackBuilder_TrolleyCollitioner>();
        Fill(derailer, ("splineAnimate", b.engine), ("trolleyMovement", trolley), ("meshCol", b.engine.gameObject.AddComponent<MeshCollider>()),
            ("player", Sounds("Loop", "Derail")), ("derailSource", source), ("extraSource", source), ("hitSound", b.derailSound), ("forceOrce", 10f));
        b.stage = Make<TrackBuilder_StageManager>("Stage", ("trolleySlineAnimate", b.engine), ("trolleyEngine", trolley), ("trolleyDerailer", derailer),
            ("trackBuilder", builder), ("trackSteps", new[] { new TrackBuilder_StageManager_TrackSteps { trackManager = b.track, cameraSystem = new GameObject("Cameras"), straight_A = 1 } }));
        // When the trolley stops at the end of its rail, the stage manager decides between the end
        // line and an open end.
        F<UnityEvent>(trolley, "actionToTriggerOnStop").AddListener(b.stage.TrainReachEndOfTrack);
        return b;
    }

    /// <summary>Presses the straight piece's button, drags it onto the field at the screen point and lets go.</summary>
    private static void DragStraight(Builder b, Vector2 to)
    {
        // Press over the icon for one step, move to the target for two, then release and settle
        // for two; the order matters, as the press alone starts the drag.
        EngineHost.SetMousePosition(b.straight.imangeRenderer.rectTransform.position);
        EngineHost.SetMouseButton(0, true);
        EngineHost.Step();
        EngineHost.SetMousePosition(to);
        EngineHost.Step(2);
        EngineHost.SetMouseButton(0, false);
        EngineHost.Step(2);
    }

    [Fact]
    public void TrackBuilder_DragThePieceThatClosesTheRoute_TheTrolleyRidesToTheEnd_ActionWin()
    {
        Builder b = TrackBuilder(PlayStage(26));
        // Score and exit triggers on the end line at z 25 and 28, so a trolley that crosses the
        // gap passes both.
        Box(Make<LevelSelect_GiveScoreForStage>("Score", ("type", 1)), V(4, 4, 1)).transform.position = V(5, 0, 25);
        Box(Make<LevelSelect_ReturnToLevelSelectTrigger>("Exit"), V(4, 4, 1)).transform.position = V(5, 0, 28);
        // One step sets up the menu count and puts the engine at the start of the start line, (5,
        // 0, -20).
        EngineHost.Step();
        Assert.Equal("x1", b.straight.amountDisplayer.text);
        Assert.Equal(V(5, 0, -20), b.engine.transform.position);

        DragStraight(b, ScreenCentre);
        // A placed piece plays Click and Place, drops the count to zero and fades the icon to
        // alpha 0.1.
        Assert.True(Playing(b.sound, "Click") && Playing(b.sound, "Place"));
        Assert.Equal("x0", b.straight.amountDisplayer.text);
        Assert.Equal(0.1f, b.straight.imangeRenderer.color.a, 3);
        Assert.True(b.track.trackIsReady);
        // The track is ready, and the master track holds the start and end knots in order: -20, 0,
        // 10, 30.
        Assert.Equal(new[] { -20f, 0f, 10f, 30f }, b.track.masterTrack.Spline.Select(k => (float)k.Position.z));
        // The engine has already moved on, to around the trolley jump point at z -10.
        Assert.InRange(b.engine.transform.position.z, -10.5f, -9f);

        // Nine seconds carry the trolley to the triggers: action unlocked, no fail, back at stage
        // selection.
        Ride(9f, b.trolley);
        Assert.True(Stage(26).actionUnlocked);
        Assert.Equal("000_StageSelection", Scene());
        Assert.Equal(0, Stage(26).numberOfFails);
    }

    [Fact]
    public void TrackBuilder_TheTrolleyReachesAnOpenEnd_ItDerails_PityFail()
    {
        Builder b = TrackBuilder(PlayStage(26));
        // With no piece placed, 10.2 s bring the trolley to the open end; the fail is counted
        // there.
        Ride(10.2f, b.trolley);
        Assert.Equal(1, Stage(26).numberOfFails);
        // Derailing turns off the spline animation and the mesh collider, shows the derail sound
        // and hands the trolley to a moving, gravity-driven Rigidbody; the stage ends.
        Assert.False(b.engine.enabled || b.engine.GetComponent<MeshCollider>().enabled);
        Assert.True(b.derailSound.activeSelf);
        Rigidbody body = b.engine.GetComponent<Rigidbody>();
        Assert.True(body.useGravity && !body.isKinematic && body.velocity.magnitude > 0f);
        Assert.Equal(TrackBuilder_StageManager.StageStates.GameEnded, b.stage.currentStates);
        // Lose follows 3 s later and the return 2 s after that, with nothing unlocked.
        EngineHost.Run(3f);
        Assert.True(Sound_SoundPlayer.instance.GetAudioSourve("Lose").isPlaying);
        EngineHost.Run(2f);
        Assert.Equal("000_StageSelection", Scene());
        Assert.False(Stage(26).actionUnlocked || Stage(26).inactionUnlocked);
    }
    #endregion

    #region Three-rail drift
    /// <summary>
    /// Handles to the drift stage parts the tests click on or read.
    /// </summary>
    private class Drift
    {
        public TrolleyVu_Manager manager;
        public TrolleyVu_MovementAnimation movement;
        public SplineAnimate engine;
        public BoxCollider body;
        public Camera cam;
        public Sound_SoundPlayer sound;
        public ParticleSystem[] sparks;
        public GameObject mesh;
        public KindaYourProblem_TrolleyExplotion boom;
    }

    /// <summary>
    /// Builds the drift stage: a top-down camera, ground on layer 9, three rails, a trolley engine
    /// on the centre rail, the movement, feedbacks, controller, rail changer and tail rotator, an
    /// explosion, and the manager with a run-over goal of 2.
    /// </summary>
    private static Drift ThreeRails()
    {
        Drift d = new Drift { cam = Part<Camera>("DriftCam", V(0, 150, 50)), sound = Sounds("Loop", "Drift", "Land") };
        d.cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        // Layer 9 matches the controller's detectionLayers (1 << 9), so clicks are found on this
        // ground.
        Box(Part<MeshFilter>("Ground", V(0, -0.5f, 0)), V(400, 1, 400), "Untagged", 9);
        SplineContainer[] rails = { Rail("Left", 5f), Rail("Center", 0f), Rail("Right", -5f) };
        // The trolley starts on the centre rail and takes 40 s for its length.
        d.engine = Engine(rails[1]);
        d.engine.Duration = 40f;
        d.engine.gameObject.SetActive(true);
        d.body = Trolley(d.engine.gameObject);
        CameraRig(d.engine.transform);
        d.mesh = new GameObject("TrolleyMesh");
        d.mesh.transform.SetParent(d.engine.transform, false);
        d.movement = Make<TrolleyVu_MovementAnimation>("Movement", ("trolley", d.mesh.transform), ("trainEngine", d.engine), ("speed", 2.25f), ("sound", d.sound));
        // The same three spots serve as tails and cocked rotations.
        Transform[] turns = { Spot(0, 0, 0), Spot(0, 0, 0), Spot(0, 0, 0) };
        d.sparks = new[] { Fx(), Fx() };
        // Collider sizes and centres per pose: aligned is 2 by 2 by 2, and each drift pose is 7
        // wide, shifted 2.5 to one side.
        TrolleyVu_Feedbacks feedback = Make<TrolleyVu_Feedbacks>("Feedback", ("effect", new GameObject("Effect")), ("trolley", d.mesh.transform),
            ("jumpCurve", AnimationCurve.Constant(0f, 1f, 0f)), ("jumpDuration", 0.3f), ("jumpHeight", 1f), ("colliderer", d.body),
            ("sizes_CLR", new[] { V(2, 2, 2), V(7, 2, 2), V(7, 2, 2) }),
            ("centers_CLR", new[] { Vector3.zero, V(-2.5f, 0, 0), V(2.5f, 0, 0) }), ("rotationReference", d.engine.transform),
            ("sparks", d.sparks), ("soundPlayer", d.sound));
        TrolleyVu_Controller controller = Make<TrolleyVu_Controller>("Controller", ("trolleyPosition", d.engine.transform), ("cam", d.cam),
            ("detectionLayers", (LayerMask)(1 << 9)), ("movement", d.movement), ("railChange", Make<TrolleyVu_RailChanger>("Changer", ("trolley", d.movement), ("rails", rails))),
            ("tailRotator", Make<TrolleyVu_TailRotator>("Tail", ("rotateThis", d.mesh.transform), ("parentRefernce", d.engine.transform), ("rotationSmooth", 5f),
                ("tails", turns), ("cockedRotations", turns))), ("feedback", feedback));
        GameObject piece = new GameObject("Piece");
        d.boom = Make<KindaYourProblem_TrolleyExplotion>("Boom", ("pieces", new[] { piece.AddComponent<Rigidbody>() }), ("boomOrigin", Spot(0, 0, 0)),
            ("force", V2(1, 2)), ("boom", Fx()), ("boomAccents", Fx()), ("smoke", Fx()));
        d.manager = Make<TrolleyVu_Manager>("Manager", ("shower", Text("Tally", Ui("Hud", null, ScreenCentre, Vector2.one))), ("_railAAvailable", true),
            ("_railBAvailable", true), ("_railCAvailable", true), ("trolleyExplotion", d.boom), ("trolleyPositionReference", d.engine.transform),
            ("inGameTrolleys", new[] { d.engine.gameObject }), ("controller", controller), ("trolleyEngines", d.movement), ("feedback", feedback), ("toBeRunOver", 2));
        return d;
    }

    private static T Zone<T>(float x, float z, float width, params (string, object)[] fields) where T : Component
    {
        T c = Make<T>(typeof(T).Name, fields);
        c.transform.position = V(x, 0, z);
        Box(c, V(width, 4, 1));
        return c;
    }

    private static void ClickSide(Drift d, float dx)
    {
        // Projects the point dx to the side of the engine at ground height (y set to 0) and clicks
        // it; dx 3 picks the side of the rail at x 5.
        Vector3 p = d.cam.WorldToScreenPoint(d.engine.transform.position + V(dx, -d.engine.transform.position.y, 0));
        EngineHost.Click(V2(p.x, p.y));
    }

    [Fact]
    public void Drift_ClickASideToJumpAcross_DriftThenAlign_DodgeTheDeadRail_ActionWin()
    {
        PlayStage(27);
        Drift d = ThreeRails();
        // Past z 20 only the left rail stays enabled; a dead trigger sits on the centre rail at z
        // 30 and the win zone at z 45.
        Zone<TrolleyVu_RailEnablerer>(0f, 20f, 20f, ("left_Rail", true), ("center_Rail", false), ("right_Rail", false));
        Zone<TrolleyVu_TriggerDead>(0f, 30f, 2f);
        Zone<TrolleyVu_WinStageTrigger>(0f, 45f, 20f);
        // Two steps start the trolley forward along z.
        EngineHost.Step(2);
        Assert.True(d.engine.transform.position.z > 0f);

        // The first click puts the front on the next rail while the tail stays: a drift.
        ClickSide(d, 3f);
        // 0.4 s after the first click the front is on the rail at x 5, speed rises from 2.25 to 3,
        // sparks and the Drift and Land sounds play, and the collider widens to 7.
        EngineHost.Run(0.4f);
        Assert.Equal(5f, d.engine.transform.position.x, 2);
        Assert.Equal(3f, d.movement.Speed);
        Assert.True(d.sparks.All(s => s.isPlaying));
        Assert.True(Playing(d.sound, "Drift") && Playing(d.sound, "Land"));
        Assert.Equal(V(7, 2, 2), d.body.size);

        // The second click on that side brings the tail over: aligned and slower again.
        ClickSide(d, 3f);
        EngineHost.Run(0.4f);
        // After the second click the speed is back to 2.25, sparks and Drift stop, and the
        // collider returns to 2 by 2 by 2.
        Assert.Equal(2.25f, d.movement.Speed);
        Assert.False(d.sparks.Any(s => s.isPlaying) || Playing(d.sound, "Drift"));
        Assert.Equal(V(2, 2, 2), d.body.size);

        // Two run-overs meet the goal of 2.
        d.manager.AddRunOverCounter();
        d.manager.AddRunOverCounter();
        Assert.Equal("2/2", F<TextMeshProUGUI>(d.manager, "shower").text);
        // 8.5 s carry the trolley past the enabler and into the win zone: rails B and C are
        // closed, the trolley survived, the action is unlocked and the ACH_DEJABUS achievement is
        // set.
        Ride(8.5f, d.body);
        Assert.False(d.manager._railBAvailable || d.manager._railCAvailable);
        Assert.True(d.engine.gameObject.activeSelf);
        Assert.True(Stage(27).actionUnlocked);
        Steamworks.SteamUserStats.GetAchievement("ACH_DEJABUS", out bool dejaBus);
        Assert.True(dejaBus);
        // 5.1 s later the game is back at stage selection.
        EngineHost.Run(5.1f);
        Assert.Equal("000_StageSelection", Scene());
    }

    [Fact]
    public void Drift_StayOnTheDeadRail_TheTrolleyExplodes_PityFail()
    {
        PlayStage(27);
        Drift d = ThreeRails();
        // With no click the trolley stays on the centre rail and runs into the dead trigger at z
        // 30.
        Zone<TrolleyVu_TriggerDead>(0f, 30f, 2f);
        Ride(6f, d.body);
        // The trolley is hidden, the explosion sits between z 28 and 30, and its particles and
        // pieces show; the fail is not counted yet.
        Assert.False(d.engine.gameObject.activeSelf);
        Assert.InRange(d.boom.transform.position.z, 28f, 30f);
        Assert.True(F<ParticleSystem>(d.boom, "boom").isPlaying);
        Assert.True(F<Rigidbody[]>(d.boom, "pieces")[0].gameObject.activeSelf);
        Assert.Equal(0, Stage(27).numberOfFails);
        // The fail is counted 2 s later with the Lose clip; 3.1 s more return to stage selection
        // with nothing unlocked.
        EngineHost.Run(2f);
        Assert.Equal(1, Stage(27).numberOfFails);
        Assert.True(Sound_SoundPlayer.instance.GetAudioSourve("Lose").isPlaying);
        EngineHost.Run(3.1f);
        Assert.Equal("000_StageSelection", Scene());
        Assert.False(Stage(27).actionUnlocked || Stage(27).inactionUnlocked);
    }
    #endregion
}
