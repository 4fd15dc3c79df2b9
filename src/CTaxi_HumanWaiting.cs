/*
 * Runs one roadside passenger as a per-frame state machine. The passenger calls for the taxi,
 * walks to it, jumps in and rides along, then jumps out with a good or bad reaction. If the taxi
 * hits it while it is not calling, it dodges aside. CTaxi_MissionManager changes its state from
 * outside through Set_State_GoToCar, SetState_Waiting, SetState_Calling and SetStateExitCar.
 * Update moves the timed states forward and tells CTaxi_StageManager when the passenger is seated
 * and when it has left. All timed states share the single counter field: some count it up from 0
 * to a duration and others load a duration and count it down through Timer, so every transition
 * sets counter before the next state reads it.
 */
using UnityEngine;

public class CTaxi_HumanWaiting : MonoBehaviour
{
    // ---------

    public string missionID;

    /// <summary>
    /// Update has no case for Waiting, Passenger, TaxiReview, WaitOutside or Exit, so a passenger
    /// in these states stays idle until an outside call or a trigger contact changes its state.
    /// </summary>
    public enum States { Calling, Waiting, WalkToCar, OnJump, SitWait, Passenger, TaxiReview, WaitExitTaxi, 
                        DoWinLose, ExitTaxi, WaitOutside, Dodge, WaitOnGround, StandingUp, StandingWait, WalkToOgPos, Exit}
    [Space(20), Header("----STATE---"), Space(5)]
    [SerializeField] States state;
    /// <summary>
    /// This trigger lets the taxi start the mission. It is switched off when the passenger heads to
    /// the car and switched back on when the passenger returns to Calling.
    /// </summary>
    [SerializeField] Collider theCol;
    /// <summary>
    /// Set by SetStateExitCar; chooses the good or bad exit animation and sound.
    /// </summary>
    private bool missionAcomplished;


    [Space(15), Header("----Positions---"), Space(5)]
    [SerializeField] float walkSpeed;
    [SerializeField] float jumpDuration;
    /// <summary>
    /// Countdown loaded after the entry jump, before the passenger counts as seated, and again
    /// before the exit reaction plays.
    /// </summary>
    [SerializeField] float beforeStartDuration;
    [SerializeField] float dodgeDuration;
    [Space(5)]
    [SerializeField] float onGroundDuration;
    [SerializeField] float onWaitTime;
    /// <summary>
    /// Shared timer for all timed states; whether it counts up or down depends on the state.
    /// </summary>
    float counter;

    /// <summary>
    /// Straight walk from the curbside spot to the car's entry point.
    /// </summary>
    Vector3 walkTo_Start, walkTo_Target;

    /// <summary>
    /// Ends of the arc into the car; SetStateExitCar loads them again with the ends reversed for
    /// the jump out.
    /// </summary>
    Vector3 jumpTo_Pos_Start, jumpTo_Pos_Target;
    Quaternion jumpTo_Rot_Start, jumpTo_Rot_Target;

    /// <summary>
    /// Captured in Start; after a dodge the passenger walks back to this point.
    /// </summary>
    private Vector3 originalPosition;

    Vector3 dodge_StartPos, dodge_TargetPos;

    [Space(15), Header("----Feedback---"), Space(5)]
    [SerializeField] Animator anim;
    /// <summary>
    /// Animator state names given to anim.Play; StandingUp and DoWinLose also compare them with
    /// IsName, so they must match the controller's state names exactly.
    /// </summary>
    string anim_calling = "Calling";
    string anim_waiting = "Waiting";
    string anim_waking = "Walk";
    string anim_entering = "Entering";
    string anim_passenger = "Passenger";
    string anim_dodge = "Dodge";
    string anim_Stand = "Stand";
    string anim_exitGood = "Exit_Good";
    string anim_exitBad = "Exit_Bad";
    string anim_exit = "Exit";
    [Space(5)]
    [SerializeField] Sound_SoundPlayer soundPlayer;

    [Space(15), Header("----Indicators----"), Space(5)]
    [SerializeField] Transform indicator_Circle;
    [SerializeField] Transform indicator_Coin;
    //---
    [SerializeField] float floatAmplitude = 0.5f; // Como sobe e desce (altura)
    [SerializeField] float floatFrequency = 1f; // Velocidade do sobe/desce
    [SerializeField] Vector3 rotationSpeed = new Vector3(0f, 20f, 0f); // Velocidade de rotação (graus/seg)
    private Vector3 coinStartPosition;

    private void Start()
    {
        // Stored so the coin bobs around its authored local position instead of drifting away from
        // it.
        coinStartPosition = indicator_Coin.localPosition;
        originalPosition = transform.position;
    }

    private void Update()
    {
        switch (state)
        {
            // While calling, the coin bobs and spins, and the passenger turns to face the taxi
            // whenever the taxi is within 7 units.
            case States.Calling:
                // indicator go up and down
                SineUpAndDown();

                // if close to car look at it
                if (CloseToCar()) transform.rotation = RotateToCar();
                break;

            case States.WalkToCar:

                // counter goes from 0 to 1 here as a lerp fraction; with walkSpeed 0.5 at 60 fps
                // it grows by about 0.0083 per frame and reaches 1 after 2 seconds.
                counter += Time.deltaTime * walkSpeed;

                transform.position = Movement(walkTo_Start, walkTo_Target, counter);

                // The last frame can push counter past 1; Vector3.Lerp clamps t, and the explicit
                // call at 1 puts the passenger exactly on the entry point.
                if (counter >= 1)
                {
                    // just in case
                    transform.position = Movement(walkTo_Start, walkTo_Target, 1);

                    // setup anim
                    anim.Play(anim_entering);
                    soundPlayer.Play("Yes");

                    // final states
                    counter = 0;
                    // counter is reset so OnJump can count seconds up to jumpDuration.
                    state = States.OnJump;
                }
                break;

            case States.OnJump:

                counter += Time.deltaTime;

                // t = counter / jumpDuration; Parabola lifts the passenger up to 4 units at the
                // middle of the jump.
                transform.position = Parabola(jumpTo_Pos_Start, jumpTo_Pos_Target, 4, (counter / jumpDuration));
                transform.rotation = RotatoToTarget(jumpTo_Rot_Start, jumpTo_Rot_Target, (counter / jumpDuration));

                if (counter >= jumpDuration)
                {
                    // just in case
                    transform.position = Parabola(jumpTo_Pos_Start, jumpTo_Pos_Target, 4, 1);
                    transform.rotation = RotatoToTarget(jumpTo_Rot_Start, jumpTo_Rot_Target, 1);

                    // setup anim & states
                    counter = beforeStartDuration;
                    anim.Play(anim_passenger);
                    state = States.SitWait;
                }
                break;

            // Once the wait is over, the stage manager parents this transform to the taxi and
            // switches to driving. Passenger has no Update case, so the passenger rides along
            // until SetStateExitCar.
            case States.SitWait:
                // wait anim be loaded
                if (Timer())
                {
                    // wait for anim
                    CTaxi_StageManager.instance.Passengers_InsideCar(transform);
                    state = States.Passenger;
                }
                break;


            // counter was loaded with beforeStartDuration by SetStateExitCar, so the reaction
            // starts only after that delay.
            case States.WaitExitTaxi:

                if (Timer())
                {
                    anim.Play(missionAcomplished ? anim_exitGood : anim_exitBad);
                    soundPlayer.Play(missionAcomplished ? "Yes" : "No");
                    state = States.DoWinLose;
                }
                break;

            case States.DoWinLose:

                // Waits until the reaction clip is the current state on layer 0 and has played
                // through once (normalizedTime 1); while the animator is still leaving the
                // previous state, IsName fails and the wait goes on.
                if (AnimReady(1f, missionAcomplished ? anim_exitGood : anim_exitBad))
                {
                    // counter goes back to counting up for the exit jump.
                    counter = 0;
                    anim.Play(anim_exit);
                    state = States.ExitTaxi;
                }
                break;

            case States.ExitTaxi:

                counter += Time.deltaTime;

                // The same arc as the entry jump, but SetStateExitCar has set it to run from the
                // seat to the curbside point.
                transform.position = Parabola(jumpTo_Pos_Start, jumpTo_Pos_Target, 4, (counter / jumpDuration));
                transform.rotation = RotatoToTarget(jumpTo_Rot_Start, jumpTo_Rot_Target, (counter / jumpDuration));

                if (counter >= jumpDuration)
                {
                    // just in case
                    transform.position = Parabola(jumpTo_Pos_Start, jumpTo_Pos_Target, 4, 1);
                    transform.rotation = RotatoToTarget(jumpTo_Rot_Start, jumpTo_Rot_Target, 1);

                    // setup Game states
                    CTaxi_StageManager.instance.Passengers_OutsideCar();

                    // final state
                    state = States.Exit;
                    gameObject.SetActive(false);
                }
                break;

            // The dodge arc peaks at 2 units, lower than the 4 units of the car jump.
            case States.Dodge:
                // fix position
                counter += Time.deltaTime;
                transform.position = Parabola(dodge_StartPos, dodge_TargetPos, 2, (counter / dodgeDuration));

                // Play Anim Manually
                anim.Play(anim_dodge, 0, counter / dodgeDuration);

                if (counter >= dodgeDuration)
                {
                    // just in case
                    transform.position = Parabola(dodge_StartPos, dodge_TargetPos, 2, 1);
                    // final State
                    counter = onGroundDuration;
                    state = States.WaitOnGround;
                }
                break;

            case States.WaitOnGround:

                if (Timer())
                {
                    anim.Play(anim_Stand);
                    state = States.StandingUp;
                }
                break;

            case States.StandingUp:

                if (AnimReady(1f, anim_Stand)) // Play anim till the end
                {
                    // The passenger stands idle for 0.35 seconds before walking back.
                    counter = 0.35f;
                    anim.Play(anim_waiting);
                    state = States.StandingWait;
                }
                break;

            case States.StandingWait:

                if (Timer())
                {
                    // just in case
                    counter = 0;

                    anim.Play(anim_waking);

                    // look at the original pos
                    Vector3 direction = (originalPosition - transform.position).normalized;
                    direction.y = 0;

                    transform.rotation = Quaternion.LookRotation(direction);
                    state = States.WalkToOgPos;
                }
                break;

            case States.WalkToOgPos:

                // Get back to original position
                counter += Time.deltaTime * walkSpeed;
                // Starts from dodge_TargetPos, where the dodge arc ended; the passenger does not
                // move while lying down or standing up, so this is also its current position.
                transform.position = Movement(dodge_TargetPos, originalPosition, counter);
                if (counter >= 1)
                {
                    counter = 0;
                    // Determine state by mission
                    if (CTaxi_MissionManager.instance.isOnMission)
                    {
                        // call again
                        indicator_Circle.gameObject.SetActive(false);
                        indicator_Coin.gameObject.SetActive(false);

                        anim.Play(anim_waiting);
                        state = States.Waiting;
                    }
                    else
                    {
                        // setup stuff
                        theCol.enabled = true;
                        indicator_Circle.gameObject.SetActive(true);
                        indicator_Coin.gameObject.SetActive(true);

                        anim.Play(anim_calling);
                        state = States.Calling;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Measured from the taxi's pivot as reported by the stage manager; 7 is the facing radius in
    /// world units.
    /// </summary>
    bool CloseToCar()
    {
        return Vector3.Distance(transform.position, CTaxi_StageManager.instance.GetCar_CarPosition()) <= 7;
    }

    Vector3 Movement(Vector3 start, Vector3 end, float t)
    {
        return Vector3.Lerp(start, end, t);
    }
    /// <summary>
    /// Adds a vertical arc to a straight lerp. The offset is height * (1 - 4(t - 0.5)^2): it is
    /// zero at t = 0 and t = 1 and equals height at t = 0.5. For example, height 4 and t = 0.25
    /// give 4 * 0.75 = 3 units up. The arc term does not clamp t, so at t = 1.02 it dips to about
    /// -0.33, which is why callers evaluate it again at exactly 1.
    /// </summary>
    Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
    {
        Vector3 tempPos = Vector3.Lerp(start, end, t);
        float parabolaPos = height * -4 * (t - .5f) * (t - .5f) + height;
        tempPos.y += parabolaPos;
        return tempPos;
    }
    Quaternion RotatoToTarget(Quaternion a, Quaternion b, float t)
    {
        return Quaternion.Slerp(a, b, t);
    }

    /// <summary>
    /// Yaw-only rotation toward the taxi; the vertical part of the direction is dropped.
    /// </summary>
    Quaternion RotateToCar()
    {
        Vector3 direction = (CTaxi_StageManager.instance.GetCar_CarPosition() - transform.position).normalized;
        direction.y = 0;
        return Quaternion.LookRotation(direction);
    }

    /// <summary>
    /// Contacts are ignored outside active gameplay and from anything not tagged Trolley.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        // Not in game
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;

        // Set Player obj to tag
        if (col.transform.tag != "Trolley") return;

        // Calling State
        switch (state)
        {
            // A calling passenger asks the stage manager to start its mission by ID.
            case States.Calling:
                CTaxi_StageManager.instance.Passengers_ContactWithCar(missionID);
                break;

            // In idle or recovering states a hit makes the passenger dodge; Dodge itself, every
            // in-car state and the walk to the car have no case, so contact in those states is
            // ignored.
            case States.Waiting:
                PrepareDodgeState();
                break;

            case States.StandingWait:
                PrepareDodgeState();
                break;

            case States.WaitOnGround:
                PrepareDodgeState();
                break;

            case States.StandingUp:
                PrepareDodgeState();
                break;

            case States.WalkToOgPos:
                PrepareDodgeState();
                break;
        }
    }

    private void PrepareDodgeState()
    {
        // Turning to face the car first makes transform.right square to the line from the taxi, so
        // the dodge goes sideways out of its path.
        transform.rotation = RotateToCar();

        dodge_StartPos = transform.position;
        // Random.Range(0, 2) with ints returns 0 or 1, so the passenger jumps 8 units to its left
        // or right with equal chance.
        dodge_TargetPos = transform.position + transform.right * 8 * (Random.Range(0, 2) == 1 ? -1 : 1);

        Vector3 direction = (dodge_TargetPos - transform.position).normalized;
        direction.y = 0;
        // After picking the target, the passenger turns to face the dodge direction.
        transform.rotation = Quaternion.LookRotation(direction);

        soundPlayer.Play("Scream");
        anim.Play(anim_dodge);

        // Dodge counts counter up from 0 to dodgeDuration.
        counter = 0;

        state = States.Dodge;
    }


    /// <summary>
    /// positions.Item1 is the point the passenger walks to and Item2 the seat it jumps to, position
    /// and rotation. The jump's start rotation is taken after the passenger has turned toward the
    /// car.
    /// </summary>
    public void Set_State_GoToCar((Transform, Transform) positions)
    {
        theCol.enabled = false;
        indicator_Circle.gameObject.SetActive(false);
        indicator_Coin.gameObject.SetActive(false);

        transform.rotation = RotateToCar();

        // Step 1 values
        walkTo_Start = transform.position;
        walkTo_Target = positions.Item1.position;

        // Step 2
        jumpTo_Pos_Start = positions.Item1.position;
        jumpTo_Pos_Target = positions.Item2.position;
        jumpTo_Rot_Start = transform.rotation;
        jumpTo_Rot_Target = positions.Item2.rotation;

        // Counter reset
        counter = 0;

        // Setup new State
        anim.Play(anim_waking);
        state = States.WalkToCar;
    }

    /// <summary>
    /// Only a Calling passenger is moved to Waiting, with its indicators hidden. Its trigger stays
    /// on, so while waiting it can still be hit and made to dodge.
    /// </summary>
    public void SetState_Waiting()
    {
        // Prevents this being called by more than one character
        if (state != States.Calling) return;

        indicator_Circle.gameObject.SetActive(false);
        indicator_Coin.gameObject.SetActive(false);

        anim.Play(anim_waiting);
        state = States.Waiting;
    }
    /// <summary>
    /// Only a Waiting passenger is restored. Passengers that are dodging or walking back choose
    /// between Calling and Waiting themselves when WalkToOgPos ends.
    /// </summary>
    public void SetState_Calling()
    {
        // Prevents setting other states
        if (state != States.Waiting) return;

        theCol.enabled = true;
        indicator_Circle.gameObject.SetActive(true);
        indicator_Coin.gameObject.SetActive(true);


        anim.Play(anim_calling);
        state = States.Calling;
    }
    /// <summary>
    /// Reverses the entry jump: the passenger arcs from Item2 (seat) to Item1 (outside point),
    /// starting from its current rotation. No animation is played here; WaitExitTaxi plays the
    /// reaction once the countdown runs out.
    /// </summary>
    public void SetStateExitCar(bool won, (Transform, Transform) positions)
    {
        // Set mission result
        jumpTo_Pos_Start = positions.Item2.position;
        jumpTo_Pos_Target = positions.Item1.position;
        jumpTo_Rot_Start = transform.rotation;
        jumpTo_Rot_Target = positions.Item1.rotation;
        missionAcomplished = won;

        // Counter reset
        counter = beforeStartDuration;

        // Setup new State
        state = States.WaitExitTaxi;
    }

    /// <summary>
    /// Reads layer 0 only and checks both the playback progress and the name of the current state.
    /// </summary>
    private bool AnimReady(float time, string name)
    {
        return anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= time &&
               anim.GetCurrentAnimatorStateInfo(0).IsName(name);
    }
    /// <summary>
    /// Coin height = start y + sin(Time.time * floatFrequency) * floatAmplitude. With the defaults
    /// it swings 0.5 up and down over about 6.3 seconds, and Rotate spins it at 20 degrees per
    /// second about its local Y axis.
    /// </summary>
    private void SineUpAndDown()
    {
        // ---- Float Calc
        // Posição Y usando Sin
        float newY = coinStartPosition.y + Mathf.Sin(Time.time * floatFrequency) * floatAmplitude;

        // Define nova posição local
        Vector3 newPos = new Vector3(coinStartPosition.x, newY, coinStartPosition.z);
        indicator_Coin.localPosition = newPos;

        // ---- Rotation Calc
        // Gira no eixo Y (local)
        indicator_Coin.Rotate(rotationSpeed * Time.deltaTime);
    }
    /// <summary>
    /// Lowers counter by the frame time and returns true once it reaches zero. Callers load counter
    /// with a duration first; if called again, counter keeps going below zero.
    /// </summary>
    private bool Timer()
    {
        counter -= Time.deltaTime;
        return counter <= 0;
    }
}
