/*
 * Checks a lever stage, the camera rig and the blood-paint effect by building each scene in code
 * and playing it through EngineHost. Every test wires components by setting their private fields
 * by name, advances time with Ride, Run or Step, and then reads private state back with GetField.
 * Field values have to be in place before the objects run. In the lever test the pull has to land
 * between two rides, before the trolley reaches the tied humans.
 */
using System.Linq;
using Es.InkPainter;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using Xunit;

public class LeverStageTests : World
{
    /// <summary>
    /// Each drop is a Rigidbody on an inactive GameObject, so a drop only becomes active when it is
    /// launched. The 5 in the ("powa", (5, 10)) pair matches the minimum speed the blood test
    /// asserts after launch.
    /// </summary>
    private static BloodDrop_Launcher Blood(int drops)
    {
        BloodDrop_Waves wave = new BloodDrop_Waves
        {
            rbs = Enumerable.Range(0, drops).Select(i => { GameObject d = new GameObject("Drop"); d.SetActive(false); return d.AddComponent<Rigidbody>(); }).ToArray()
        };
        return Make<BloodDrop_Launcher>("Blood", ("powa", new Vector2(5f, 10f)), ("waves", new[] { wave }));
    }

    /// <summary>A human tied across the rail at the given place.</summary>
    private static Human_TiedHuman TiedHuman(Vector3 at)
    {
        // The object stays inactive while its components are added and their fields are set, and
        // it is activated at the end. Unity defers Awake until activation, so the components wake
        // up with every reference already wired.
        GameObject go = new GameObject("Human");
        go.SetActive(false);
        go.transform.position = at;
        BoxCollider body = go.AddComponent<BoxCollider>();
        // This 2 by 2 by 2 box is the body the trolley runs into.
        body.size = new Vector3(2f, 2f, 2f);
        GameObject mesh = new GameObject("Mesh");
        mesh.transform.SetParent(go.transform);
        Humna_Voices voices = go.AddComponent<Humna_Voices>();
        // A single personality holds both clips, and the lever test expects the one named "Death"
        // on the voice source of the human who is hit.
        EngineHost.SetField(voices, "personalities", new[] { new Human_VoicesPersonalities { name = "A",
            scared = AudioClip.Create("Scared", 44100, 1, 44100, false), death = AudioClip.Create("Death", 44100, 1, 44100, false) } });
        Human_TiedHuman human = go.AddComponent<Human_TiedHuman>();
        // Fields are set by name, so the order of this list does not matter while the object is
        // inactive.
        foreach (var (field, value) in new (string, object)[] { ("collision", body), ("mesh", mesh), ("anim", go.AddComponent<Animator>()),
            ("animNames", new[] { "Idle" }), ("bloodSplat", go.AddComponent<ParticleSystem>()), ("bloodEffect", Blood(2)),
            ("voices", voices), ("sound", Sounds("Splat")), ("actionToInvoke", new UnityEvent()) })
        {
            EngineHost.SetField(human, field, value);
        }
        go.SetActive(true);
        return human;
    }

    private static T Trigger<T>(Vector3 at, params (string, object)[] fields) where T : Component
    {
        // The 10 by 10 by 2 box is wide across x, so a trigger centred at x = 2.5 spans -2.5 to
        // 7.5 and catches the trolley on either rail at x = 0 or x = 5.
        T c = Make<T>(typeof(T).Name, fields);
        c.transform.position = at;
        c.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 2f);
        return c;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LeverStage_TheTrolleyHitsTheHumansOnItsRail_OutcomeFollowsTheLever(bool pull)
    {
        InGameMasters_LevelFlowController flow = PlayStage(0);
        SplineAnimate engine = Object.FindObjectOfType<SplineAnimate>();
        BoxCollider trolley = Trolley(engine.gameObject);
        // Only the lever from this tuple is used. A pull is simulated by sending it a mouse-down
        // message.
        var (lever, _, railB) = Lever(false, engine);
        CameraRig(engine.transform);
        // Both humans stand at z = 60. The pull decides which one is hit: onA at x = 0 without a
        // pull, onB at x = 5 with it.
        Human_TiedHuman onA = TiedHuman(new Vector3(0f, 0f, 60f)), onB = TiedHuman(new Vector3(5f, 0f, 60f));
        Trigger<LevelSelect_GiveScoreForStage>(new Vector3(2.5f, 0f, 90f));
        Trigger<LevelSelect_ReturnToLevelSelectTrigger>(new Vector3(2.5f, 0f, 95f));

        // The first 3 s ride ends before the humans, so the lever is pulled in time for the second
        // ride to meet one of them.
        Ride(3f, trolley);
        if (pull) EngineHost.Send(lever.gameObject, "OnMouseDown");
        Ride(4f, trolley);
        Human_TiedHuman hit = pull ? onB : onA, spared = pull ? onA : onB;
        Assert.False(EngineHost.GetField<GameObject>(hit, "mesh").activeSelf);
        Assert.True(EngineHost.GetField<ParticleSystem>(hit, "bloodSplat").isPlaying);
        Assert.Equal("Death", EngineHost.GetField<AudioSource>(hit.GetComponent<Humna_Voices>(), "voice").clip.name);
        Assert.True(EngineHost.GetField<GameObject>(spared, "mesh").activeSelf);
        // The kill count is 1 in both cases, because exactly one human is on the path taken.
        Assert.Equal(1, GM_PlayerData.instance.savedData.killCount);

        // The third ride crosses the score trigger at z = 90 and the return trigger at z = 95.
        // After that, the stage's result must already be on disk: only the action outcome is
        // unlocked on a pull, and only the inaction outcome without one.
        Ride(4f, trolley);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
        PlayerSavedData saved = GM_SaveSystem.LoadSaveFile();
        Assert.Equal(pull, saved.stageData[0].actionUnlocked);
        Assert.Equal(!pull, saved.stageData[0].inactionUnlocked);
    }

    [Fact]
    public void Cameras_FollowWithOffset_ShakeZoom_TriggersSwitchView_DirectorSwitchesShots()
    {
        InGameMasters_LevelFlowController flow = PlayStage(0);
        SplineAnimate engine = Object.FindObjectOfType<SplineAnimate>();
        BoxCollider trolley = Trolley(engine.gameObject);
        CameraFollow follow = CameraRig(engine.transform);
        Transform cam = EngineHost.GetField<Transform>(follow, "cameraTrans");
        EngineHost.GetField<BoxCollider>(follow, "trolleyDetector").enabled = true;
        Transform judge = new GameObject("Judge").transform;
        judge.position = new Vector3(40f, 0f, 40f);
        Trigger<CameraTrigger>(new Vector3(0f, 0f, 30f), ("cameraFollow", follow), ("judgePosition", judge));
        Trigger<Camera_SetOffset>(new Vector3(0f, 0f, 50f), ("direction", CameraFollow.OffsetByDirection.Down));

        // The three 2 s rides cross the camera trigger at z = 30 and then the offset trigger at z
        // = 50. The final check shows that the Down offset replaced the rig's offset.
        Ride(2f, trolley);
        Assert.Equal(engine.transform.position.z + 80f, cam.position.z, 0);
        Assert.Equal(80f, cam.position.x, 0);
        Ride(2f, trolley);
        Assert.Equal(120f, cam.position.z, 0);
        Ride(2f, trolley);
        Assert.Equal(EngineHost.GetField<Vector3>(follow, "_DownFollowOffset"), EngineHost.GetField<Vector3>(follow, "offset"));

        // Shaking is on after one frame and off after 1.1 s, which bounds the length of the shake.
        follow.DoShakeCamera();
        EngineHost.Step();
        Assert.True(EngineHost.GetField<bool>(follow, "isShaking"));
        EngineHost.Run(1.1f);
        Assert.False(EngineHost.GetField<bool>(follow, "isShaking"));
        // After 0.2 s the zoom has settled the field of view at 57, checked to three decimals.
        follow.ZoomABit(true);
        EngineHost.Run(0.2f);
        Assert.Equal(57f, cam.GetComponent<Camera>().fieldOfView, 3);
        // Outside the detector box the camera holds its spot: an error shake ends where it began.
        Transform away = new GameObject("Away").transform;
        away.position = new Vector3(5000f, 0f, 0f);
        // Moving the target 5000 units along x puts it outside the detector box, which the next
        // check relies on.
        EngineHost.SetField(follow, "targetToFollow", away);
        EngineHost.Step();
        Vector3 spot = cam.position;
        follow.DoErrorShakeCamera();
        EngineHost.Run(1.2f);
        Assert.True(Vector3.Distance(spot, cam.position) < 0.001f);

        // Shot 0 stands still, shot 1 turns to the trolley (RotateTo).
        Director_Camera_Beheaviour[] shots = Enumerable.Range(0, 2).Select(i =>
        {
            // The ids S0 and S1 are the keys used by ChangeCamera. behe is 0 for shot 0 and 2 for
            // shot 1.
            Director_Camera_Beheaviour shot = Make<Director_Camera_Beheaviour>("Shot" + i, ("cameraID", "S" + i), ("target", engine.transform), ("behe", i * 2));
            shot.gameObject.AddComponent<Camera>();
            shot.gameObject.AddComponent<AudioListener>();
            return shot;
        }).ToArray();
        Director_CameraDirector director = Make<Director_CameraDirector>("Director", ("cameras", shots), ("cam", cam.GetComponent<Camera>()),
            ("listener", cam.gameObject.AddComponent<AudioListener>()), ("filter", new GameObject("Filter")), ("pointerCanvas", new GameObject("Pointer")),
            ("trolley", EngineHost.GetField<Trolley_MovementAnimation>(flow, "trolley")), ("allSoundSources", new Sound_SoundPlayer[0]));
        EngineHost.Step();
        // Before the cinematic starts, switching to S1 leaves that shot's camera disabled.
        director.ChangeCamera("S1");
        Assert.False(shots[1].GetComponentInChildren<Camera>().enabled);
        // Starting the cinematic disables the main camera, enables shot 0 and sets the engine's
        // elapsed time to 4.
        director.Start_CinematicShow();
        Assert.False(cam.GetComponent<Camera>().enabled);
        Assert.True(shots[0].GetComponentInChildren<Camera>().enabled);
        Assert.Equal(4f, engine.ElapsedTime);
        // The trolley entering shot 1's trigger hands the view from shot 0 to shot 1.
        EngineHost.Send(shots[1].gameObject, "OnTriggerEnter", trolley);
        Assert.False(shots[0].GetComponentInChildren<Camera>().enabled);
        Assert.True(shots[1].GetComponentInChildren<Camera>().enabled);
        EngineHost.Step();
        // A positive dot product means shot 1 faces the engine one frame after the switch.
        Assert.True(Vector3.Dot(shots[1].transform.forward, engine.transform.position - shots[1].transform.position) > 0f);
    }

    [Fact]
    public void Blood_DropsLaunch_ALandedDropPaintsTheCanvasItHits_InTheSettingsInk()
    {
        Boot();
        InkCanvas floor = new GameObject("Canvas_A").AddComponent<InkCanvas>();
        MeshCollider floorShape = floor.gameObject.AddComponent<MeshCollider>();
        // Only the bounds are set: 10 wide on x and z, centred on the origin.
        floorShape.sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(10f, 0.2f, 10f)) };
        Texture[] brushes = { new Texture(), new Texture() }, inverted = { new Texture(), new Texture() };
        // The brush sets come in pairs: one for normal ink and one for the inverted setting.
        Make<InGameMasters_VisualEffects>("Effects", ("brush", new Brush()), ("brushes", brushes), ("brushesInverted", inverted), ("floorA", floor));
        EngineHost.Step();

        BloodDrop_Launcher launcher = Blood(3);
        launcher.SpawnBlood();
        EngineHost.Step();
        Rigidbody[] drops = EngineHost.GetField<BloodDrop_Waves[]>(launcher, "waves")[0].rbs;
        // Every drop must be active and moving at 5 or more after a single frame.
        Assert.All(drops, d => Assert.True(d.gameObject.activeSelf && d.velocity.magnitude >= 5f));

        GameObject drop = drops[0].gameObject;
        drop.transform.position = new Vector3(2.5f, 1f, 2.5f);
        SphereCollider sphere = drop.AddComponent<SphereCollider>();
        BloodDrop_Paint paint = drop.AddComponent<BloodDrop_Paint>();
        EngineHost.SetField(paint, "sphereCollider", sphere);
        // A mask of -1 has every bit set, so every layer can be painted.
        EngineHost.SetField(paint, "paintMask", (LayerMask)(-1));
        // With the inverted setting, the test expects white paint and a brush taken from the
        // inverted set.
        GM_ConfigSystem.instance.SetInverted();
        EngineHost.Send(drop, "OnCollisionEnter", new Collision(floorShape, new ContactPoint(new Vector3(2.5f, 0.1f, 2.5f), Vector3.up, floorShape)));

        Assert.False(drop.activeSelf);
        var painted = floor.Paints.Single();
        Assert.Equal(Color.white, painted.color);
        // The expected value of 0.75 is where x = 2.5 falls across the bounds' 10-wide span from
        // -5 to 5: (2.5 + 5) / 10.
        Assert.Equal(0.75f, painted.uv.x, 2);
        Assert.Contains(painted.brushTexture, inverted);
    }
}
