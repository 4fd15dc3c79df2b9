/*
 * Runs the credits sequence: once the level is in game, it switches the director to Credits, then
 * trigger components advance it by calling its public methods as the trolley passes. Each Reset
 * trigger hides the current wave, shows the next and teleports the trolley and camera to one of
 * three looping reset points. Reaching the last wave jumps to a fourth point and starts braking.
 * Braking ramps speed down over a fixed window of spline time, then a countdown runs before the
 * stats scene loads.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;

public class Terminus_Manager : MonoBehaviour
{
    public static Terminus_Manager instance;
    /// <summary>
    /// Current step of the sequence; Update advances it, and TrolleyGotToEndPosition or
    /// Trolley_DeAcelerate can jump straight to DeAccell. Drive and Deside fall to the default
    /// branch, so the manager idles in them until a trigger calls in.
    /// </summary>
    [SerializeField] private CreditsState state;
    enum CreditsState
    {
        WaitFor,Drive,Deside, DriveLast, DeAccell, WaitForFade, LoadStage, EndGame
    };
    [Space(5)]
    [Header("TROLLEY")]
    [SerializeField] private Trolley_MovementAnimation trolley;
    [SerializeField] private SplineContainer rail;
    [Space(10)]
    [Header("RESET")]
    [SerializeField] private Transform[] trolleyResetPosition;
    [SerializeField] private Transform[] camResetPosition;
    /// <summary>
    /// Cycles through 0, 1 and 2 for the first three reset points; index 3 is used for the final
    /// jump, so both reset arrays need at least four entries.
    /// </summary>
    private int resetIndex;
    [Space(5)]
    [Header("END")]
    [SerializeField] private Transform camEndPosition;
    [SerializeField] private Transform trolleyEndPosition;


    [Space(20)]
    [Header("WAVES")]
    [SerializeField] private GameObject[] waves;
    private int currentWave;
    private int previusWave;
    private float ogSpeed;
    /// <summary>
    /// Window, in SplineAnimate elapsed time, over which Deacelerate ramps speed from full to zero;
    /// stopTh makes braking finish at 24.15 instead of 24.25.
    /// </summary>
    private float stopStartTime = 23f;
    private float stopEndTime = 24.25f;
    private float stopTh = .1f;
    private float currentSpeed;
    private bool  stopStart;
    private bool actionDone;
    private float timeCounter;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        currentSpeed = trolley.Speed;

        // Captured at Start as the full-speed reference that braking scales against.
        ogSpeed = currentSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) { return; }
        switch (state)
        {
            case CreditsState.WaitFor:

                // Runs only once: hands control to the Credits game state and switches off the
                // mouse colour transition before moving to Drive.
                GM_GameDirector.instance.ChangeGameState(GM_GameDirector.GameState.Credits);
                GM_ControlManager.instance.MouseColor_SetMouseTransition(false);

                state = CreditsState.Drive;
                break;

            case CreditsState.DriveLast:

                break;

            case CreditsState.DeAccell:

                if (Deacelerate())
                {
                    state = CreditsState.WaitForFade;
                }

                break;

            case CreditsState.WaitForFade:

                if (TimeWaiter())
                {
                    state = CreditsState.LoadStage;
                }

                break;
            case CreditsState.LoadStage:

                // EndGame has no case of its own, so the scene load is requested only once.
                GM_SceneLoader.instance.LoadSpecificScene("003_Stats", GM_GameDirector.GameState.TitleScreen);
                state = CreditsState.EndGame;
                
                break;

            default:
                break;
        }
    }

    private void FinishState()
    {
    }

    public Vector3 TrolleyPosition()
    {
        return trolley.gameObject.transform.position;
    }

    public void TrolleyGotToCreditsPosition()
    {
        CameraFollow.instance.pauseCamera = true;
    }

    public void TrolleyFadeTheSound()
    {
        trolley.Audio_FadeOutAudio();
    }

    public void TrolleyGotToEndPosition()
    {
        // Example with five waves: the calls that reach waves 1, 2 and 3 loop through the reset
        // points; the call that reaches wave 4 (greater than 5 - 2) shows the last wave, jumps to
        // the final points and starts braking.
        previusWave = currentWave;
        currentWave++;

        waves[previusWave].SetActive(false);
        waves[currentWave].SetActive(true);

        if (currentWave > waves.Length-2)
        {
            CameraFollow.instance.JumpStraightToPositionWithNoMovement(camResetPosition[3]);
            MakeTrolleyJump(trolleyResetPosition[3].position);
            CameraFollow.instance.ChangeFOV(19);
            state = CreditsState.DeAccell;
            // Gives the WaitForFade step about five seconds once braking finishes.
            timeCounter = 5;
            return;
        }

        // Wraps 0→1→2→0; since the index starts at 0, the first reset uses point 1.
        resetIndex = (resetIndex + 1) % 3;

        CameraFollow.instance.JumpStraightToPositionWithNoMovement(camResetPosition[resetIndex]);
        MakeTrolleyJump(trolleyResetPosition[resetIndex].position);
    }

    public void Trolley_DeAcelerate()
    {
        // Points the trolley's loopSound at the sound player's Loop source, so the volume changes
        // in Deacelerate apply to that source.
        trolley.AudioFeedback_GetAudioSource();
        trolley.Audio_PlaySpecificAudio("Break");
        state = CreditsState.DeAccell;
    }

    // -------------------------------------

    private void MakeTrolleyJump(Vector3 targetWorldPosition)
    {
        // Finds the spline time closest to a world point by sampling: t steps from 0 to the
        // duration in increments of this frame's deltaTime, and each step is divided by the
        // duration to give the 0–1 position that EvaluatePosition expects. Example: a 30 s
        // duration at 60 fps samples about 1800 points, and a longer frame gives coarser steps.
        float bestT = 0f;
        float bestDistance = Mathf.Infinity;

        for (float t = 0; t <= trolley.GetDuration(); t += Time.deltaTime)
        {
            Vector3 worldPosSpline = rail.EvaluatePosition(t / trolley.GetDuration());
            float dist = Vector3.Distance(targetWorldPosition, worldPosSpline);

            if (dist < bestDistance)
            {
                bestDistance = dist;
                bestT = t;
            }
        }

        trolley.SetElapsedTime(bestT);
    }

    /// <summary>
    /// Called every frame in DeAccell; it returns true on the first frame that elapsed time reaches
    /// 24.15, and before 23 it changes nothing.
    /// </summary>
    private bool Deacelerate()
    {
        // Stop once the trolley is close enough to the end point
        if(trolley.GetElapsedTime() >= stopEndTime - stopTh)
        {
            trolley.FeedTrolleyShake(0);
            trolley.AudioFeedback_UpdateLoopVolume(0);
            trolley.Audio_FadeOutSpecificClip("Break", 0.1f);
            // Disabling the trolley component stops its Update, so motion and shake freeze where
            // braking ended.
            trolley.enabled = false;
            return true;
        }

        // Slow down
        if (trolley.GetElapsedTime() >= stopStartTime)
        {
            // Example: at an elapsed time of 23.625, InverseLerp(24.25, 23, 23.625) = 0.5, so
            // speed becomes half of ogSpeed.
            float valueNormalized = Mathf.InverseLerp(stopEndTime, stopStartTime, trolley.GetElapsedTime());
            float tempSpeed = Mathf.Lerp(0,ogSpeed,valueNormalized);

            trolley.Speed = tempSpeed;
            // The same 1-to-0 ratio slows the rocking and lowers the loop volume in step with
            // speed.
            trolley.FeedTrolleyShake(trolley.Speed / ogSpeed);
            trolley.AudioFeedback_UpdateLoopVolume(trolley.Speed / ogSpeed);
        }

        return false;
    }

    private bool TimeWaiter()
    {
        timeCounter -= Time.deltaTime;
        // The counter is reduced before the comparison, so WaitForFade ends on the first frame
        // that it drops below zero.
        return timeCounter < 0;
    }
}
