/*
 * Moves a trolley along a spline from a lever: the lever value is smoothed, scaled by maxSpeed and
 * used to advance the spline animation's time, which wraps at both ends. The state decides how the
 * lever is handled each frame: Idle and Driving follow it, Breaking eases it to zero, and Waiting
 * freezes everything until UnlockMovement. When the trolley comes to rest the manager is asked to
 * check for an active station. Each moving frame also updates the speed and lever dials, a camera
 * sway, a pine animation and the engine sound.
 */
using UnityEngine;
using UnityEngine.Splines;

public class ANR_TrolleyMoventAndFeedback : MonoBehaviour
{
    public enum MovementState
    {
        Idle,
        Driving,
        Breaking,
        Waiting
    }
    public MovementState movementState;


    [Space(20), Header("ENGINE")]
    [SerializeField] private ANR_LeverController leverController;
    [SerializeField] private SplineAnimate engine;
    [SerializeField] private float maxSpeed, speedSmooth;
    private float leverCurrentSpeed, currentSpeed;
    private float leverLevelInput, leverLevelFinal;


    [Header("MOVEMENT FEEDBACK")]
    [SerializeField] private Transform camMovement;
    private float timeCounter;
    private float rotationFactor = 0.25f, rotationSpeed = 10f;
    [Space(5)]
    [SerializeField] private Transform meterLever;
    [SerializeField] private Transform[] meterLeverPositions;
    [Space(5)]
    [SerializeField] private Transform meterSpeed;
    [SerializeField] private Transform[] meterSpeedPositions;
    private float fromA, toA, shortDelta, longDelta;
    [Space(5)]
    [SerializeField] private Animator pineAnim;
    [SerializeField] private float smooth;
    private float speedVelocity;
    string speedName = "Speed";


    [Header("AUDIO FEEDBACK")]
    [SerializeField] private AudioSource engineSound;
    [SerializeField] private AudioSource breakSound;
    float maxVolume = 0.9f;


    public void LeverControl(float leverLevel)
    {
        leverLevelInput = leverLevel;
    }
    /// <summary>
    /// Braking starts only from Driving; the lever controller is stopped until braking ends and
    /// ResumeLever is called.
    /// </summary>
    public void BreakControl()
    {
        if(movementState == MovementState.Idle) { return; }
        if(movementState == MovementState.Breaking) { return; }
        if (movementState == MovementState.Waiting) { return; }

        leverLevelInput = 0;
        leverController.StopLever();
        breakSound.Play();
        movementState = MovementState.Breaking;
    }

    private void Start()
    {
        engineSound.volume = 0f;
        engineSound.pitch = 0.5f;
        pineAnim.SetFloat("Speed", 0f);


        // The needle travels the long way round from rest to full; if rest is 90 and full is 0,
        // shortDelta is -90 and longDelta is 270.
        fromA = meterSpeedPositions[0].rotation.eulerAngles.z;
        toA = meterSpeedPositions[1].rotation.eulerAngles.z;
        shortDelta = Mathf.DeltaAngle(fromA, toA);
        longDelta = shortDelta > 0 ? shortDelta - 360 : shortDelta + 360;

        meterLever.rotation = meterLeverPositions[0].rotation;
        meterSpeed.rotation = meterSpeedPositions[0].rotation;
    }

    void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) { return; }

        if(movementState == MovementState.Waiting) { return; }

        switch (movementState)
        {
            case MovementState.Idle:
                TrolleyThrottle();
                // currentSpeed here is the value from the last TrolleyMovement call, so the switch
                // lags one frame.
                if (Mathf.Abs(currentSpeed) > 0.05f)
                {
                    movementState = MovementState.Driving;
                }
                break;

            case MovementState.Driving:
                TrolleyThrottle();
                // Coming to rest clears all smoothing state and returns early, so dials and sound
                // keep their previous frame's values.
                if (Mathf.Abs(currentSpeed) < 0.05f)
                {
                    currentSpeed = 0f;
                    leverLevelFinal = 0f;
                    leverLevelInput = 0f;
                    leverCurrentSpeed = 0f;

                    ANR_Manager.instance.CheckIfTrolleyIsInActiveStation();

                    movementState = MovementState.Idle;
                    return;
                }
                break;

            case MovementState.Breaking:
                // The lever value falls by 0.5 per second, so from full lever it takes about 1.9
                // seconds to drop under 0.05.
                if (TrolleyBreaking())
                {
                    ANR_Manager.instance.CheckIfTrolleyIsInActiveStation();

                    currentSpeed = 0f;
                    leverLevelFinal = 0f;
                    leverLevelInput = 0;
                    leverCurrentSpeed = 0;
                    leverController.ResumeLever();

                    movementState = MovementState.Idle;

                    return;
                }
                break;
        }
        TrolleyMovement();
        MovementFeedback();
        PineFeedback();
        AudioFeedback();

    }

    private void TrolleyThrottle()
    {
        leverLevelInput = leverController.leverPosition;
        // speedSmooth is the SmoothDamp smoothing time; leverCurrentSpeed carries its velocity
        // between frames.
        leverLevelFinal = Mathf.SmoothDamp(leverLevelFinal, leverLevelInput, ref leverCurrentSpeed, speedSmooth);
    }
    private bool TrolleyBreaking()
    {
        leverLevelFinal = Mathf.MoveTowards(leverLevelFinal, 0f, 0.5f * Time.deltaTime);
        return Mathf.Abs(leverLevelFinal) < 0.05f;
    }
    private void TrolleyMovement()
    {
        currentSpeed = maxSpeed * leverLevelFinal;
        // Reverse is capped at -0.25 and forward at 1 whatever maxSpeed is.
        currentSpeed = Mathf.Clamp(currentSpeed, -0.25f, 1.0f);

        if(currentSpeed != 0f)
        {
            engine.ElapsedTime += Time.deltaTime * currentSpeed;
        }        

        // Running past either end of the spline wraps to the other, so the track behaves as a loop
        // in both directions.
        if (engine.ElapsedTime < 0)
        {
            engine.ElapsedTime = engine.Duration;
        }
        if (engine.ElapsedTime > engine.Duration)
        {
            engine.ElapsedTime = 0;
        }

        // Reverse speed clamps to zero here, so the needle stays at rest while backing up.
        float speedRatio = maxSpeed > 0f ? Mathf.Clamp01(currentSpeed / maxSpeed) : 0f;
        float targetA = fromA + longDelta * speedRatio;

        meterSpeed.rotation = Quaternion.Euler(0f, 0f, targetA);
        // Maps a lever input of -1 to 1 onto 0 to 1; an input of 0 puts the lever dial halfway.
        meterLever.rotation = Quaternion.Lerp(meterLeverPositions[0].rotation, meterLeverPositions[1].rotation, (leverLevelInput + 1f) / 2f);
    }

    private void MovementFeedback()
    {
        // The sway phase advances with lever strength, so the camera rocks faster at speed and
        // stops at rest, while the tilt stays within 0.25 degrees.
        timeCounter += Time.deltaTime * rotationSpeed * Mathf.Abs(leverLevelFinal);
        camMovement.localEulerAngles = new Vector3(0, 0, Mathf.Sin(timeCounter) * rotationFactor);
    }

    private void PineFeedback()
    {
        float speed = pineAnim.GetFloat(speedName);
        float target = Mathf.Abs(leverLevelFinal);
        float newSpeed = Mathf.SmoothDamp(speed, target, ref speedVelocity, smooth);
        pineAnim.SetFloat(speedName, newSpeed);
    }

    private void AudioFeedback()
    {
        // Volume runs from 0 to 0.9 and pitch from 0.5 to 1 with lever strength.
        engineSound.volume = Mathf.Abs(leverLevelFinal) * maxVolume;
        engineSound.pitch = Mathf.Lerp(0.5f, 1f, Mathf.Abs(leverLevelFinal));
    }
    private void AudioBreakFeedback()
    {
        breakSound.volume = Mathf.Abs(leverLevelFinal);
        breakSound.pitch = Mathf.Lerp(0.5f, 1f, Mathf.Abs(leverLevelFinal));
    }


    /// <summary>
    /// Clears motion and holds the trolley in Waiting, where Update does nothing until
    /// UnlockMovement returns it to Idle.
    /// </summary>
    public void BlockMovement()
    {
        currentSpeed = 0f;
        leverLevelFinal = 0f;
        leverLevelInput = 0f;
        leverCurrentSpeed = 0f;

        movementState = MovementState.Waiting;
    }
    public void UnlockMovement()
    {
        movementState = MovementState.Idle;
    }
}
