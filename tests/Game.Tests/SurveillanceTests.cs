/*
 * Drives the surveillance stage with two cameras. Desk loads stage 13 through PlayStage and builds
 * a monitor with its own static animation for each camera. It wires the monitors into a camera
 * system and manager, fills both camera setups, then steps one frame so everything starts. The
 * rail runs along z at x = 0, and both cameras stand at x = 10: camera 0 faces the rail and camera
 * 1 faces away. Recording camera 0 long enough unlocks the stage's action outcome, while recording
 * camera 1 counts a fail.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Splines;
using Xunit;

public class SurveillanceTests : World
{
    /// <summary>
    /// The surveillance desk: camera 0 looks across the rail at its middle, camera 1 looks away;
    /// a monitor for each.
    /// </summary>
    private (AC_ScreenButton[] monitors, Camera main, GameObject noise) Desk(float timeToRecord)
    {
        // PlayStage leaves the level in game, so the manager can take the trolley from the flow
        // controller.
        InGameMasters_LevelFlowController flow = PlayStage(13);
        Trolley_MovementAnimation trolley = EngineHost.GetField<Trolley_MovementAnimation>(flow, "trolley");
        // Tags the trolley and gives it a 2-unit box, which the manager gets as the trolley
        // collider.
        BoxCollider body = Trolley(trolley.gameObject);
        // These arrays go to the system and manager before they are filled. The loop below fills
        // the same array objects before the first frame runs.
        AC_Camera[] cameras = new AC_Camera[2];
        AC_CamSetup[] setups = new AC_CamSetup[2];
        AC_ScreenButton[] monitors = Enumerable.Range(0, 2).Select(i =>
        {
            GameObject noise = new GameObject("Noise" + i);
            AC_StaticAnim anim = Make<AC_StaticAnim>("Static" + i, ("staticNoise", noise));
            return Make<AC_ScreenButton>("Monitor" + i, ("cameraID", i), ("screen", new GameObject("Screen").AddComponent<MeshRenderer>()),
                ("recordingSign", Hidden("Rec")), ("onCameraSign", Hidden("OnCam")), ("staticAnim", anim));
        }).ToArray();
        Camera main = new GameObject("Main").AddComponent<Camera>();
        GameObject mainNoise = new GameObject("MainNoise");
        AC_CameraSystem system = Make<AC_CameraSystem>("System", ("mainCam", main), ("cameras", cameras), ("buttons", monitors),
            ("staticAni", Make<AC_StaticAnim>("MainStatic", ("staticNoise", mainNoise))));
        Make<AC_Manager>("Manager", ("cameraSystem", system), ("setups", setups), ("feeds", new[] { new Texture(), new Texture() }),
            ("trolley", trolley), ("trolleyCollider", body), ("timeToRecord", timeToRecord));
        // The cameras come after the manager: Unity gives no order between the objects' Starts.
        for (int i = 0; i < 2; i++)
        {
            cameras[i] = new GameObject("Cam" + i).AddComponent<Camera>().gameObject.AddComponent<AC_Camera>();
            Transform start = new GameObject("Start" + i).transform, marker = new GameObject("Marker" + i).transform;
            // Both cameras stand at (10, 2, 50). Camera 0 looks along -x toward the rail and
            // camera 1 along +x, away from it. Each marker sits 20 units toward -x, at (-10, 2,
            // 50).
            start.position = new Vector3(10f, 2f, 50f);
            start.rotation = Quaternion.LookRotation(i == 0 ? Vector3.left : Vector3.right);
            marker.position = start.position + Vector3.left * 20f;
            setups[i] = new AC_CamSetup { behaviour = AC_Camera.CameraBehavior.Fixed, fov = 60f, start = start, distanceMarker = marker };
        }
        // One frame runs Start on every new component, with the setups already filled.
        EngineHost.Step();
        return (monitors, main, mainNoise);
    }

    /// <summary>
    /// Signs start hidden, so any sign found active was turned on by the monitor.
    /// </summary>
    private static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    private static bool Sign(AC_ScreenButton monitor, string sign) => EngineHost.GetField<GameObject>(monitor, sign).activeSelf;

    [Fact]
    public void Cameras_RecordingTheTrolleyLongEnoughWins_FeedsGoToStaticAtTheEnd()
    {
        // Each test uses 1.5 seconds as the recording time the manager needs.
        var (monitors, main, noise) = Desk(1.5f);
        Assert.True(Sign(monitors[0], "recordingSign"));
        // Monitor 0 records by default, so the main camera is expected at camera 0's start
        // position.
        Assert.Equal(new Vector3(10f, 2f, 50f), main.transform.position);
        Assert.NotNull(EngineHost.GetField<Renderer>(monitors[1], "screen").material.mainTexture);

        // The trolley covers the 100-unit rail in 10 seconds. At 5 seconds it is near z = 50, in
        // front of camera 0, so only monitor 0 shows its on-camera sign.
        EngineHost.Run(5f);
        Assert.True(Sign(monitors[0], "onCameraSign"));
        Assert.False(Sign(monitors[1], "onCameraSign"));
        // By 10.5 seconds the run is over: the main feed shows static and stage 13's action
        // outcome is saved.
        EngineHost.Run(5.5f);
        Assert.True(noise.activeSelf);
        Assert.True(GM_PlayerData.instance.savedData.stageData[13].actionUnlocked);
        // A further 3.5 seconds are expected to end with stage selection loaded.
        EngineHost.Run(3.5f);
        Assert.Equal("000_StageSelection", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Cameras_RecordingTheWrongCameraFails_ClickSwitchesTheRecording()
    {
        var (monitors, main, _) = Desk(1.5f);
        // Clicking monitor 1 moves recording to it and turns the main camera to camera 1's
        // rotation.
        EngineHost.Send(monitors[1].gameObject, "OnMouseDown");
        Assert.True(Sign(monitors[1], "recordingSign"));
        Assert.False(Sign(monitors[0], "recordingSign"));
        Assert.Equal(Quaternion.LookRotation(Vector3.right), main.transform.rotation);

        // Camera 1 never sees the trolley, so the whole run leaves the stage locked, counts one
        // fail and plays the "Lose" sound.
        EngineHost.Run(10.5f);
        Assert.False(GM_PlayerData.instance.savedData.stageData[13].actionUnlocked);
        Assert.Equal(1, GM_PlayerData.instance.savedData.stageData[13].numberOfFails);
        Assert.True(Sound_SoundPlayer.instance.GetAudioSourve("Lose").isPlaying);
    }
}
