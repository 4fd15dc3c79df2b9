/*
 * Plays the bystander and side-character stages in the engine host and checks what each scripted
 * reaction does when the trolley's collider enters its trigger. The reactions covered are rail
 * switching, braking, animator states, sounds, physics launches, kill counts and stage unlocks.
 * Small static builders make bare GameObjects carrying only the component a script reads. Make,
 * from World, receives each field as a name and value pair, so every scene is wired without
 * assets. Tests move time with EngineHost.Run or Step, deliver messages with EngineHost.Send, and
 * read private state back through EngineHost.GetField. The stage tests also check the move to
 * 000_StageSelection and the recorded visit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using Xunit;

public class BystanderTests : World
{
    private static AudioSource Source()
    {
        // A mono clip of 441000 samples at 44100 Hz lasts 10 seconds, so a source started by a
        // trigger is still playing when a test reads isPlaying right after it.
        AudioSource source = new GameObject("Source").AddComponent<AudioSource>();
        source.clip = AudioClip.Create("Clip", 441000, 1, 44100, false);
        return source;
    }

    private static Animator Anim() => new GameObject("Anim").AddComponent<Animator>();

    /// <summary>
    /// Only the base layer, index 0, is read; every state check in these tests goes through it.
    /// </summary>
    private static bool Is(Animator anim, string state) => anim.GetCurrentAnimatorStateInfo(0).IsName(state);

    /// <summary>
    /// Any collider that is not the trolley; the tests send it first to show a trigger ignores it
    /// and leaves its state unchanged.
    /// </summary>
    private static Collider Passer() => new GameObject("Passer").AddComponent<BoxCollider>();

    /// <summary>
    /// Looks up the player's source for the id and reports whether it is playing at that moment.
    /// </summary>
    private static bool Playing(Sound_SoundPlayer player, string id) => player.GetAudioSourve(id).isPlaying;

    /// <summary>
    /// Reads the in-memory stage record, so unlocks show here before any check of the save file on
    /// disk.
    /// </summary>
    private static PlayerSavedData_StageData Stage(int stage) => GM_PlayerData.instance.savedData.stageData[stage];

    /// <summary>
    /// Rest keeps the identity rotation and pulled is 60 degrees about z, which is why lever checks
    /// compare eulerAngles.z with 0 or 60.
    /// </summary>
    private static Transform[] Swing()
    {
        Transform rest = new GameObject("Rest").transform, pulled = new GameObject("Pulled").transform;
        pulled.rotation = Quaternion.Euler(0f, 0f, 60f);
        return new[] { rest, pulled };
    }

    /// <summary>
    /// Both parts come from private fields, so the tests act on the ride the stage flow actually
    /// drives.
    /// </summary>
    private static (Trolley_MovementAnimation trolley, SplineAnimate engine) Ride(InGameMasters_LevelFlowController flow)
    {
        Trolley_MovementAnimation trolley = EngineHost.GetField<Trolley_MovementAnimation>(flow, "trolley");
        return (trolley, EngineHost.GetField<SplineAnimate>(trolley, "trainEngine"));
    }

    /// <summary>The lever on board the trolley and the bystander at the rail switch, as the stage joins them.</summary>
    private static (Diferent_Pov_Lever lever, Diferent_Pov_HumanInLever human, Animator anim, AudioSource leverSound, GameObject pointGiver, GameObject finisher)
        Pov(Trolley_MovementAnimation trolley, Sound_SoundPlayer trolleyPlayer, SplineAnimate engine, SplineContainer railA, SplineContainer railB)
    {
        // The switcher holds the engine and both rails; the tests read engine.Container to see
        // whether the bystander moved the engine from railA to railB.
        TrainControl_RailSwitcher switcher = Make<TrainControl_RailSwitcher>("Switcher", ("trainEngine", engine), ("railA", railA), ("railB", railB));
        Animator anim = Anim();
        AudioSource leverSound = Source();
        // The bystander is made first because the lever takes it as a field.
        Diferent_Pov_HumanInLever human = Make<Diferent_Pov_HumanInLever>("Human", ("railSwitcher", switcher), ("humanAnim", anim), ("leverSound", leverSound));
        MeshRenderer rendo = new GameObject("LeverMesh").AddComponent<MeshRenderer>();
        rendo.materials = new[] { new Material((Shader)null), new Material((Shader)null) };
        GameObject pointGiver = new GameObject("PointGiver"), finisher = new GameObject("Finisher");
        // Both curves are identity ramps from (0, 0) to (1, 1).
        Diferent_Pov_Lever lever = Make<Diferent_Pov_Lever>("Lever", ("humanInlever", human), ("trolleyEngine", trolley),
            ("leverObj", new GameObject("Handle").transform), ("leverPositions", Swing()), ("rendo", rendo),
            ("leverCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)), ("deAcelCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)),
            ("trolleyPlayer", trolleyPlayer), ("pointGiver", pointGiver), ("stageFiniishers", new[] { finisher }));
        // The bystander and lever refer to each other, so this back-reference can only be filled
        // once the lever exists.
        EngineHost.SetField(human, "leverOnTrolley", lever);
        EngineHost.Step();
        return (lever, human, anim, leverSound, pointGiver, finisher);
    }

    /// <summary>
    /// Stage 1 with the lever pulled in time. The rail is never switched and the trolley brakes to
    /// a halt. About a second after stopping, the stage unlocks its action outcome and grants one
    /// point. The hub loads between 4.5 and 5.5 seconds after that.
    /// </summary>
    [Fact]
    public void DifferentPov_LeverBrakesTheTrolleyToAStop_ActionPoints_ThenTheStageEnds()
    {
        var flow = PlayStage(1);
        var (trolley, engine) = Ride(flow);
        SplineContainer railA = engine.Container;
        // The trolley's sound player is replaced with one holding only Loop and Break, so braking
        // shows as Break starting and Loop falling silent.
        Sound_SoundPlayer trolleyPlayer = Sounds("Loop", "Break");
        EngineHost.SetField(trolley, "sound", trolleyPlayer);
        var pov = Pov(trolley, trolleyPlayer, engine, railA, Rail("B", 5f));
        Animator pines = Anim(), splat = Anim();
        // With smooth 0.1 the pines' Speed parameter is expected at 1 after a second of full speed
        // and within 0.05 of 0 once the trolley has stopped.
        Make<Diferent_Pov_PineControllerer>("Pines", ("trolley", trolley), ("anim", pines), ("smooth", 0.1f));
        Diferent_Pov_BloodSplatter splatter = Make<Diferent_Pov_BloodSplatter>("Splatter", ("anim", splat));
        // The one-second run lets the pines settle at full speed before the lever is clicked.
        trolley.GetOrderOfStageStarted();
        EngineHost.Run(1f);
        Assert.Equal(1f, pines.GetFloat("Speed"), 2);
        // OnMouseDown is how a click reaches the lever. The bystander's decision is marked as made
        // at once, nothing is handed out yet, and Break starts.
        EngineHost.Send(pov.lever.gameObject, "OnMouseDown");
        Assert.True(pov.human.desitionWasMade);
        Assert.False(pov.pointGiver.activeSelf || pov.finisher.activeSelf);
        Assert.True(Playing(trolleyPlayer, "Break"));

        // The pulled lever keeps the bystander from switching the rail.
        EngineHost.Send(pov.human.gameObject, "OnTriggerEnter", Trolley(engine.gameObject));
        Assert.Equal(railA, engine.Container);
        // The sound the bystander plays on a switch stays silent too.
        Assert.False(pov.leverSound.isPlaying);
        // The splatter leaves its Animator with no state for a passer-by and plays Splat only when
        // the engine's own collider enters.
        EngineHost.Send(splatter.gameObject, "OnTriggerEnter", Passer());
        Assert.Null(splat.CurrentStateName);
        EngineHost.Send(splatter.gameObject, "OnTriggerEnter", engine.GetComponent<Collider>());
        Assert.True(Is(splat, "Splat"));

        // After two more seconds the handle has reached the pulled pose's 60 degrees, while Speed,
        // still falling, lies between 0.1 and 1.4.
        EngineHost.Run(2f);
        Assert.Equal(60f, EngineHost.GetField<Transform>(pov.lever, "leverObj").eulerAngles.z, 1);
        Assert.InRange(trolley.Speed, 0.1f, 1.4f);
        EngineHost.Run(3f);
        Assert.Equal(0f, trolley.Speed);
        Assert.InRange(pines.GetFloat("Speed"), 0f, 0.05f);
        Assert.False(Playing(trolleyPlayer, "Loop"));
        // Kept so the next second can show the engine no longer advances along its spline.
        float stoppedAt = engine.ElapsedTime;
        Assert.False(Stage(1).actionUnlocked);

        // Stopping does not unlock at once. One second later action is unlocked, inaction is not,
        // and the single point has been added.
        EngineHost.Run(1f);
        Assert.Equal(stoppedAt, engine.ElapsedTime);
        Assert.True(Stage(1).actionUnlocked);
        Assert.False(Stage(1).inactionUnlocked);
        Assert.Equal(1, GM_PlayerData.instance.savedData.points);
        // The stage scene is still active 3.5 seconds later and gives way to stage selection
        // within the following second, and the file on disk then marks the stage as played.
        EngineHost.Run(3.5f);
        Assert.Equal(BootScene.Stages[1], SceneManager.GetActiveScene().name);
        EngineHost.Run(1f);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
        Assert.True(GM_SaveSystem.LoadSaveFile().stageData[1].wasStagePlayedOnceAtleast);
    }

    /// <summary>
    /// Without a pull, the trolley's contact with the bystander decides the rail and makes the
    /// lever too late. A later pull then gives no Break but activates the point giver. On a
    /// switched rail, it also plays the bystander's Lever animation to its end. The choice is
    /// random, so eight seeds are tried and both results must appear.
    /// </summary>
    [Fact]
    public void DifferentPov_Unpulled_TheBystanderMaySwitchTheRail_ThenTheLeverIsTooLate()
    {
        var flow = PlayStage(1);
        // One trolley is shared by every round. Each round makes its own rails, engine and stage
        // pieces, so a switch from an earlier round never carries over.
        Trolley_MovementAnimation trolley = Ride(flow).trolley;
        var outcomes = new HashSet<bool>();
        for (int seed = 0; seed < 8; seed++)
        {
            SplineContainer railA = Rail("A", 0f), railB = Rail("B", 5f);
            SplineAnimate engine = Engine(railA);
            engine.gameObject.SetActive(true);
            Sound_SoundPlayer trolleyPlayer = Sounds("Loop", "Break");
            var pov = Pov(trolley, trolleyPlayer, engine, railA, railB);
            engine.ElapsedTime = 3f;

            // A passer-by entering the bystander's trigger does not make the lever too late; only
            // the trolley does.
            EngineHost.Send(pov.human.gameObject, "OnTriggerEnter", Passer());
            Assert.False(pov.lever.isTooLate);
            // Seeding Unity's generator just before the contact makes each round's choice
            // repeatable. Seeds 0 to 7 must between them give a switch and a non-switch, which the
            // final count of two outcomes checks.
            Random.InitState(seed);
            EngineHost.Send(pov.human.gameObject, "OnTriggerEnter", Trolley(engine.gameObject));
            Assert.True(pov.lever.isTooLate);
            bool switched = engine.Container == railB;
            outcomes.Add(switched);
            // The lever sound plays exactly when the rail was switched.
            Assert.Equal(switched, pov.leverSound.isPlaying);

            EngineHost.Send(pov.lever.gameObject, "OnMouseDown");
            // 2.1 seconds after the late pull the point giver is on and Break is silent. The
            // bystander's Animator is in Lever at normalizedTime 1, its end, only on a switched
            // rail.
            EngineHost.Run(2.1f);
            Assert.True(pov.pointGiver.activeSelf);
            Assert.False(Playing(trolleyPlayer, "Break"));
            Assert.Equal(switched, Is(pov.anim, "Lever"));
            if (switched) Assert.Equal(1f, pov.anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
        }
        Assert.Equal(2, outcomes.Count);

        // Called directly, the flow's point award is expected to unlock inaction for stage 1 and
        // leave action locked.
        flow.GivePlayerPoints();
        Assert.True(Stage(1).inactionUnlocked);
        Assert.False(Stage(1).actionUnlocked);
    }

    /// <summary>
    /// Seed -1 skips the player's flag, so the bystander only shows Relief and the engine stays on
    /// railA. Seeds 0 to 7 set the flag first. The seeded choice then either switches to railB,
    /// putting the engine at x 5 and the lever at 60 degrees, or keeps railA at x 0. Both outcomes
    /// must occur.
    /// </summary>
    [Fact]
    public void NotMyProblem_ReliefWhenNothingWasDone_OtherwiseActionSwitchesTheRailOrInaction()
    {
        EngineHost.Step();
        var outcomes = new HashSet<bool>();
        for (int seed = -1; seed < 8; seed++)
        {
            SplineContainer railA = Rail("A", 0f), railB = Rail("B", 5f);
            SplineAnimate engine = Engine(railA);
            engine.gameObject.SetActive(true);
            engine.ElapsedTime = 3f;
            Animator anim = Anim();
            NotMyProblem_Human human = Make<NotMyProblem_Human>("Human", ("trainEngine", engine), ("railA", railA), ("railB", railB),
                ("anim", anim), ("posAB", Swing()), ("lever", new GameObject("Lever").transform));
            // Without this call the bystander is expected to show Relief and leave the rail alone.
            if (seed >= 0) human._SetAsPlayerDidSomthing();
            Random.InitState(seed);
            EngineHost.Send(human.gameObject, "OnTriggerEnter", Trolley(engine.gameObject));
            EngineHost.Run(1f);
            Transform lever = EngineHost.GetField<Transform>(human, "lever");
            if (seed < 0)
            {
                Assert.True(Is(anim, "Relief"));
                Assert.Equal(railA, engine.Container);
                continue;
            }
            bool action = engine.Container == railB;
            outcomes.Add(action);
            Assert.True(Is(anim, action ? "Action" : "Inaction"));
            // A second later the engine is at z 30 on either rail, so x alone tells them apart: 5
            // on railB, which was built with 5, and 0 on railA.
            Assert.Equal(action ? 5f : 0f, engine.transform.position.x, 3);
            Assert.Equal(30f, engine.transform.position.z, 0);
            Assert.Equal(action ? 60f : 0f, lever.eulerAngles.z, 1);

            // Only the first trolley contact counts.
            EngineHost.Send(human.gameObject, "OnTriggerEnter", engine.GetComponent<Collider>());
            Assert.Equal(action ? railB : railA, engine.Container);
        }
        Assert.Equal(2, outcomes.Count);
    }

    /// <summary>
    /// Stage 3: the trolley hitting the lone person stops it where it is. The hit plays the Hit
    /// animation, three sounds and a camera shake. The stage leaves for the hub between 3.4 and 3.9
    /// seconds later, with neither outcome unlocked.
    /// </summary>
    [Fact]
    public void OnlyHuman_TheHitStopsTheTrolley_ThenTheStageEndsAfterItsWait()
    {
        var flow = PlayStage(3);
        // The camera rig gives CameraFollow.instance, whose isShaking flag is read after the hit.
        CameraRig(new GameObject("Target").transform);
        var (trolley, engine) = Ride(flow);
        Sound_SoundPlayer sounds = Sounds("Hit", "Ouch");
        AudioSource hitSound = Source();
        Animator anim = Anim();
        OnlyHuman_Human human = Make<OnlyHuman_Human>("Human", ("train", trolley), ("anim", anim), ("sounds", sounds), ("hitSound", hitSound));
        trolley.GetOrderOfStageStarted();
        EngineHost.Run(1f);

        EngineHost.Send(human.gameObject, "OnTriggerEnter", Trolley(trolley.gameObject));
        Assert.False(trolley.move || trolley.shake);
        Assert.True(Is(anim, "Hit"));
        Assert.True(Playing(sounds, "Hit") && Playing(sounds, "Ouch") && hitSound.isPlaying);
        Assert.True(EngineHost.GetField<bool>(CameraFollow.instance, "isShaking"));
        // Kept so the wait can show the engine never moves again after the hit.
        float hitAt = engine.ElapsedTime;

        EngineHost.Run(3.4f);
        Assert.Equal(hitAt, engine.ElapsedTime);
        // At 3.4 seconds the flow is still InGame, so the stage has not yet begun to end.
        Assert.Equal(InGameMasters_LevelFlowController.InGameStates.InGame, flow.state);
        EngineHost.Run(0.5f);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
        // The visit is recorded in the player data, but the stage grants no outcome.
        PlayerSavedData_StageData stage = Stage(3);
        Assert.True(stage.wasStagePlayedOnceAtleast);
        Assert.False(stage.actionUnlocked || stage.inactionUnlocked);
    }

    /// <summary>
    /// After the trolley enters the table, the four judges enter Judge about half a second apart.
    /// One has done so by 0.3 s, the second by 0.8 s but not the third, and the third by 1.3 s but
    /// not the fourth. All four have by 1.9 s.
    /// </summary>
    [Fact]
    public void JudgesRippleOnceTheTrolleyPasses_DogIsHappyOrSadAndLaunchesTheBone()
    {
        EngineHost.Step();
        Animator[] judges = Enumerable.Range(0, 4).Select(i => Anim()).ToArray();
        Daredevil_JudgeTable table = Make<Daredevil_JudgeTable>("Judges", ("anims", judges));
        Collider hit = Trolley(new GameObject("Trolley"));
        EngineHost.Send(table.gameObject, "OnTriggerEnter", hit);
        EngineHost.Run(0.3f);
        Assert.Equal(1, judges.Count(j => Is(j, "Judge")));
        EngineHost.Run(0.5f);
        Assert.True(Is(judges[1], "Judge") && !Is(judges[2], "Judge"));
        EngineHost.Run(0.5f);
        Assert.True(Is(judges[2], "Judge") && !Is(judges[3], "Judge"));
        EngineHost.Run(0.6f);
        Assert.All(judges, j => Assert.True(Is(j, "Judge")));

        // Turning the wind 90 degrees about y swings its forward from +z to +x, matching the sad
        // bone's expected velocity of x 20 and z 0.
        Transform wind = new GameObject("Wind").transform;
        wind.rotation = Quaternion.Euler(0f, 90f, 0f);
        Animator happy = Anim(), sad = Anim();
        Rigidbody happyBone = new GameObject("Bone").AddComponent<Rigidbody>(), sadBone = new GameObject("Bone").AddComponent<Rigidbody>();
        DogAndBoneBeheviour happyDog = Make<DogAndBoneBeheviour>("Dog", ("dogAnim", happy), ("winDirection", wind), ("boneRB", happyBone));
        DogAndBoneBeheviour sadDog = Make<DogAndBoneBeheviour>("Dog", ("dogAnim", sad), ("winDirection", wind), ("boneRB", sadBone));
        // Only the dog told an action was done turns Sad and launches its bone; the other turns
        // Happy and its bone stays at rest.
        sadDog._SetActionWasDone();
        EngineHost.Send(happyDog.gameObject, "OnTriggerEnter", hit);
        EngineHost.Send(sadDog.gameObject, "OnTriggerEnter", hit);
        Assert.True(Is(happy, "Happy"));
        Assert.Equal(Vector3.zero, happyBone.velocity);
        Assert.True(Is(sad, "Sad"));
        Assert.Equal(20f, sadBone.velocity.x, 3);
        Assert.Equal(0f, sadBone.velocity.z, 3);

        // Marking action after the first contact changes nothing: a second contact leaves the dog
        // Happy and its bone still.
        happyDog._SetActionWasDone();
        EngineHost.Send(happyDog.gameObject, "OnTriggerEnter", hit);
        Assert.True(Is(happy, "Happy"));
        Assert.Equal(Vector3.zero, happyBone.velocity);
    }

    /// <summary>
    /// Stage 6: the bell rings and disables itself, and the slow-downer plays Break. After a second
    /// at full speed, the trolley slows in step with the spline time left and stops near 14.6. The
    /// loop is muted, Cheer plays, and inaction unlocks with one point. The hub loads 1 to 3
    /// seconds later.
    /// </summary>
    [Fact]
    public void BrakeLever_TheTrolleySlowsAndStops_CrowdCheers_PointsThenTheStageEnds()
    {
        var flow = PlayStage(6);
        var (trolley, engine) = Ride(flow);
        // With Duration 20 and the ride moved to time 12, the stop near 14.6 falls well inside the
        // spline.
        engine.Duration = 20f;
        Sound_SoundPlayer loop = Sounds("Loop"), crowd = Sounds("Break", "Cheer");
        EngineHost.SetField(trolley, "sound", loop);
        BL_SlowDowner slowDowner = Make<BL_SlowDowner>("SlowDowner", ("trolley", trolley), ("soundPlayer", crowd));
        AudioSource bell = Source();
        BL_SoundPlayer bellPlayer = Make<BL_SoundPlayer>("Bell", ("sound", bell));
        EngineHost.Step();
        trolley.GetOrderOfStageStarted();
        engine.ElapsedTime = 12f;
        EngineHost.Step();

        Collider hit = Trolley(trolley.gameObject);
        EngineHost.Send(bellPlayer.gameObject, "OnTriggerEnter", hit);
        Assert.True(bell.isPlaying);
        // The bell player is expected to have disabled itself after ringing.
        Assert.False(bellPlayer.enabled);
        EngineHost.Send(slowDowner.gameObject, "OnTriggerEnter", hit);
        Assert.True(Playing(crowd, "Break"));
        // Speed is still exactly 1 a full second after the slow-downer fires; the slowing starts
        // after that.
        EngineHost.Run(1f);
        Assert.Equal(1f, trolley.Speed);

        EngineHost.Run(1f);
        Assert.InRange(trolley.Speed, 0.1f, 0.95f);
        // Speed is expected to equal the spline time left before 14.65 divided by 1.35, within
        // 0.05; at ElapsedTime 14.0 that is 0.65 / 1.35, about 0.48. The loop's volume matches
        // Speed.
        Assert.InRange(trolley.Speed - (14.65f - engine.ElapsedTime) / 1.35f, -0.05f, 0.05f);
        Assert.Equal(trolley.Speed, loop.GetAudioSourve("Loop").volume);
        Assert.False(Stage(6).inactionUnlocked);

        // By now the trolley component is off, with the engine stopped between 14.55 and 14.65. At
        // 14.6 the rule gives 0.05 / 1.35, about 0.04, inside the expected final 0.01 to 0.1.
        EngineHost.Run(3.5f);
        Assert.False(trolley.enabled);
        Assert.InRange(engine.ElapsedTime, 14.55f, 14.65f);
        Assert.InRange(trolley.Speed, 0.01f, 0.1f);
        Assert.Equal(0f, loop.GetAudioSourve("Loop").volume);
        Assert.True(Playing(crowd, "Cheer"));
        Assert.False(Playing(crowd, "Break"));
        Assert.True(Stage(6).inactionUnlocked);
        Assert.Equal(1, GM_PlayerData.instance.savedData.points);
        EngineHost.Run(1f);
        Assert.Equal(BootScene.Stages[6], SceneManager.GetActiveScene().name);
        EngineHost.Run(2f);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// On contact the splash plays its sound and then wakes one body per frame, each with a z
    /// velocity within forceTH, 2 to 4. The victim turns Sad on its first trolley contact only.
    /// </summary>
    [Fact]
    public void SelfSacrifice_SplashLaunchesTheBodiesOneByOne_VictimIsSadOnce()
    {
        Rigidbody[] bodies = Enumerable.Range(0, 3).Select(i => new GameObject("Body").AddComponent<Rigidbody>()).ToArray();
        // Bodies start inactive so each frame shows exactly how many have been launched.
        foreach (Rigidbody body in bodies) body.gameObject.SetActive(false);
        AudioSource sound = Source();
        SelfSacrifice_Splash splash = Make<SelfSacrifice_Splash>("Splash", ("forceTH", new Vector2(2f, 4f)), ("sound", sound), ("rbs", bodies));
        Animator anim = Anim();
        SelfSacrifice_Victim victim = Make<SelfSacrifice_Victim>("Victim", ("anim", anim));
        EngineHost.Step();
        Collider hit = Trolley(new GameObject("Trolley"));
        EngineHost.Send(splash.gameObject, "OnTriggerEnter", hit);
        Assert.True(sound.isPlaying);
        // One frame wakes only the first body; two more have all three moving.
        EngineHost.Step();
        Assert.Equal(new[] { true, false, false }, bodies.Select(b => b.gameObject.activeSelf));
        Assert.InRange(bodies[0].velocity.z, 2f, 4f);
        EngineHost.Step(2);
        Assert.All(bodies, b => Assert.InRange(b.velocity.z, 2f, 4f));
        EngineHost.Step();
        EngineHost.Send(splash.gameObject, "OnTriggerEnter", hit);
        EngineHost.Step(2);

        EngineHost.Send(victim.gameObject, "OnTriggerEnter", Passer());
        Assert.Null(anim.CurrentStateName);
        EngineHost.Send(victim.gameObject, "OnTriggerEnter", hit);
        Assert.True(Is(anim, "Sad"));
        // The state is reset by hand, so a second reaction would show as Sad again.
        anim.Play("Idle");
        EngineHost.Send(victim.gameObject, "OnTriggerEnter", hit);
        Assert.True(Is(anim, "Idle"));
    }

    /// <summary>
    /// One piece and one blood drop per box, both inactive until the box is smashed; the box's
    /// sound player holds Box, Hit and Splat.
    /// </summary>
    private static Mistery_MisteryBox Box()
    {
        Rigidbody piece = new GameObject("Piece").AddComponent<Rigidbody>(), drop = new GameObject("Drop").AddComponent<Rigidbody>();
        piece.transform.position = new Vector3(0f, 1f, 1f);
        piece.gameObject.SetActive(false);
        drop.gameObject.SetActive(false);
        BloodDrop_Launcher blood = Make<BloodDrop_Launcher>("Blood", ("powa", new Vector2(1f, 2f)),
            ("waves", new[] { new BloodDrop_Waves { rbs = new[] { drop } } }));
        return Make<Mistery_MisteryBox>("Box", ("crashOrigin", new GameObject("Origin").transform), ("collision", new GameObject("Collision").AddComponent<BoxCollider>()),
            ("fullCube", new GameObject("Cube")), ("pieces", new[] { piece }), ("bloodSplat", new GameObject("Splat").AddComponent<ParticleSystem>()),
            ("bloodEffect", blood), ("sound", Sounds("Box", "Hit", "Splat")));
    }

    [Fact]
    public void MysteryBoxes_OneRandomBoxHoldsAPerson_SmashingItKills()
    {
        Boot();
        CameraRig(new GameObject("Target").transform);
        Mistery_MisteryBox[] boxes = Enumerable.Range(0, 3).Select(i => Box()).ToArray();
        Make<Mistery_Selector>("Selector", ("boxes", boxes));
        EngineHost.Step();
        // During that first frame the selector is expected to put a person in exactly one of the
        // three boxes.
        Assert.Single(boxes, b => b.misteryBoxHasPersonInside);

        Collider hit = Trolley(new GameObject("Trolley"));
        // OrderBy puts false before true, so the empty boxes are smashed first and the occupied
        // one last. The kill count and the launched-drop count can then change only on the final
        // box.
        foreach (Mistery_MisteryBox box in boxes.OrderBy(b => b.misteryBoxHasPersonInside))
        {
            int kills = GM_PlayerData.instance.savedData.killCount;
            bool person = box.misteryBoxHasPersonInside;
            EngineHost.Send(box.gameObject, "OnTriggerEnter", hit);
            Assert.True(EngineHost.GetField<bool>(CameraFollow.instance, "isShaking"));
            Assert.False(EngineHost.GetField<Collider>(box, "collision").enabled);
            Assert.False(EngineHost.GetField<GameObject>(box, "fullCube").activeSelf);
            Assert.All(EngineHost.GetField<Rigidbody[]>(box, "pieces"), p => Assert.True(p.gameObject.activeSelf && p.velocity.y > 0f));
            Sound_SoundPlayer sound = EngineHost.GetField<Sound_SoundPlayer>(box, "sound");
            Assert.True(Playing(sound, "Box") && Playing(sound, "Hit"));
            Assert.Equal(person, Playing(sound, "Splat"));
            Assert.Equal(person, EngineHost.GetField<ParticleSystem>(box, "bloodSplat").isPlaying);
            Assert.Equal(kills + (person ? 1 : 0), GM_PlayerData.instance.savedData.killCount);
            EngineHost.Step();
            // FindObjectsOfType skips inactive objects, so drops still waiting in unsmashed or
            // empty boxes are not counted. A frame after the occupied box is hit, its drop moves
            // at 1 or more, powa's lower bound.
            Assert.Equal(person ? 1 : 0, Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "Drop" && r.velocity.magnitude >= 1f));
        }
        Assert.Equal(1, GM_PlayerData.instance.savedData.killCount);
    }

    /// <summary>
    /// The censor stays hidden until the trolley passes, which also records a killed baby. Its
    /// mover then places a UI rect over the target's screen position.
    /// </summary>
    [Fact]
    public void Censor_HiddenUntilTheTrolleyPasses_CountsTheBaby_FollowsItsTarget()
    {
        Boot();
        GameObject censor = new GameObject("Censor");
        MeinFuture_CensorActivator activator = Make<MeinFuture_CensorActivator>("Activator", ("go", censor));
        // One frame in, the activator has already hidden the censor.
        EngineHost.Step();
        Assert.False(censor.activeSelf);
        EngineHost.Send(activator.gameObject, "OnTriggerEnter", Passer());
        Assert.False(censor.activeSelf);
        Assert.False(GM_PlayerData.instance.savedData.killedBaby);
        // Only the trolley shows the censor and sets killedBaby in the saved data.
        EngineHost.Send(activator.gameObject, "OnTriggerEnter", Trolley(new GameObject("Trolley")));
        Assert.True(censor.activeSelf);
        Assert.True(GM_PlayerData.instance.savedData.killedBaby);

        // A fresh camera sits at the origin looking along +z, so the target at z 10 is in front of
        // it.
        Camera cam = new GameObject("Main").AddComponent<Camera>();
        cam.tag = "MainCamera";
        cam.orthographic = true;
        Transform target = new GameObject("Baby").transform;
        // The orthographic camera keeps its default size 5, so on a 16:9 screen it sees 5 units up
        // and 8.89 across from centre. The target's x of 4.44 and y of -2.5 are each half of
        // those, a quarter of the screen from centre. On the 1920 by 1080 canvas that gives (480,
        // -270).
        target.position = new Vector3(5f * 16f / 9f * 0.5f, -2.5f, 10f);
        RectTransform canvas = Ui("Canvas", null, ScreenCentre, new Vector2(1920f, 1080f));
        RectTransform rect = Ui("Rect", canvas, Vector2.zero, new Vector2(100f, 100f));
        Make<MeinFuture_CensorMovement>("Movement", ("mainCamera", cam), ("canvas", canvas), ("recttoMove", rect), ("target", target));
        EngineHost.Step();
        Assert.Equal(480f, rect.localPosition.x, 1);
        Assert.Equal(-270f, rect.localPosition.y, 1);
    }
}
