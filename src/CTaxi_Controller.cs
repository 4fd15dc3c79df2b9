/*
 * Drives the taxi from mouse input, splitting per-frame input reading in Update from the state
 * machine in FixedUpdate. Update samples speed and input and latches a direction flip, which
 * FixedUpdate consumes to play a sound, update the throttle icon and switch to a deceleration
 * state until the movement component reports it is done. The state machine runs only while the
 * level flow is in game, and the WaitingPassenger state, set through ChageState, stops the car and
 * leaves it idle. The passenger helpers pick the door nearest a reference point and remember its
 * index, so the exit and camera lookups that follow reuse the same door.
 */
using UnityEngine;

public class CTaxi_Controller : MonoBehaviour
{
    /// <summary>
    /// WaitingPassenger has no branch in StateMachine, so the car stays stopped until another
    /// caller changes state.
    /// </summary>
    [SerializeField] private States state;

    [Space(20f)]
    [SerializeField] private CTaxi_Input_Manager input;
    [SerializeField] private CTaxi_Taxi_Movement movement;

    /// <summary>
    /// Item1 turn, Item2 acceleration, Item3 forward, Item4 just-flipped, in the order
    /// CTaxi_Input_Manager.GetInput returns them.
    /// </summary>
    private System.ValueTuple<float,float,bool,bool> _input;
    private bool previusForward;
    private bool currentForward;
    /// <summary>
    /// Latched in Update and cleared in FixedUpdate, so a flip seen on any frame is not lost when
    /// several Updates run between physics steps.
    /// </summary>
    private bool doFlip;

    //--------------------
    [Space(20f)]
    [Header("Player Positions")]

    [Space(5f)]
    [SerializeField] private Transform[] enterPositions;
    [SerializeField] private Transform[] sitPositions;
    /// <summary>
    /// Indexed in parallel with enterPositions and sitPositions by savedPosition, so all three
    /// arrays need matching lengths.
    /// </summary>
    [SerializeField] private Transform[] cameraPositions;

    [Space(5f)]
    [SerializeField] private Transform parentHere;


    /// <summary>
    /// Index of the door chosen by Give_PassengerPositions; exit and camera lookups reuse it.
    /// </summary>
    private int savedPosition;

    //-------------
    [Space(10f)]
    [SerializeField] private AudioSource stickSound;
    [SerializeField] private AudioSource collisionSound;
    [SerializeField] private AudioSource breakSound;

    /// <summary>
    /// Speed sampled in Update, compared with the movement's live speed on collision.
    /// </summary>
    private float currentSpeed;
    private float prevSpeed;



    public enum States
    {
        Drive, 
        Deacelerate,
        WaitingPassenger
    }
    //------------------------

    private void Update()
    {
        // Input is read every frame here, but only applied in FixedUpdate.
        movement.CarSound();
        GetSpeedStates();
        _input = input.GetInput();
        // Only sets the flag; a frame without a flip does not clear it.
        if(_input.Item4) doFlip = true;
    }

    private void FixedUpdate()
    {
        // The marker moves on the physics step, independent of the input read in Update.
        input.MoveMouseMarker();
        StateMachine();
        movement.GetIfOnGround();
        movement.BetterFall();
    }

    private void StateMachine()
    {
        // Outside the InGame state no movement or flip is processed, and a latched doFlip waits
        // until play resumes.
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            // dont do stuff in not ingame!
            return;
        }

        switch (state)
        {
            case States.Drive: 
                // A flip takes priority over driving for that step: the car is not moved and
                // deceleration starts next step.
                if (doFlip)
                {
                    doFlip = false;
                    // Input is queried again here for its current forward flag to choose the
                    // throttle sprite.
                    CTaxi_HUD.instance.HUD_ChangeThrottle(input.GetInput().Item3);
                    stickSound.Play();
                    state = States.Deacelerate;
                    break;
                }
                // Acceleration is passed first and turn second, the reverse of the tuple order.
                movement.Taxi_Movement(_input.Item2, _input.Item1);
                break;

            case States.Deacelerate: 
                // Deceleration receives only the turn value and returns true when the car may
                // drive again.
                if(movement.Taxi_Deacelerate(_input.Item1)) state = States.Drive; 
                break;
        }
    }

    ///======== Interactions

    public void ChageState(States newState)
    {
        // State is set before the switch so the side effects below see the new state.
        state = newState;
        switch(newState)
        {
            case States.WaitingPassenger: 
                movement.Taxi_DeadStop();
                breakSound.Play();
                break;
        }
    }

    /// <summary>
    /// Called every Update before input is read, so currentSpeed holds this frame's speed for
    /// collision checks.
    /// </summary>
    private void GetSpeedStates()
    {
        prevSpeed = currentSpeed;
        currentSpeed = movement.GetSpeed();
    }

    private void OnCollisionEnter(Collision col)
    {
        // Collisions with objects not tagged "Wall" are ignored.
        if (col.transform.tag != "Wall") return;

        // The sound plays only when the car has lost speed since the last Update sample, i.e. the
        // hit slowed it.
        if(currentSpeed > movement.GetSpeed())
        {
            collisionSound.Play();
        }
    }


    //--------------------------------




    public System.ValueTuple<Transform, Transform> Give_PassengerPositions(Vector3 reference)
    {
        // Distances at or beyond this starting limit are never chosen, leaving index 0.
        float closest = 80085;
        // Reset each call so an empty enterPositions array still indexes 0.
        savedPosition = 0;
        for (int i = 0; i < enterPositions.Length; i++)
        {
            float distance = Vector3.Distance(reference, enterPositions[i].position);
            // Strict less-than keeps the first of two equally close doors.
            if (distance < closest)
            {
                closest = distance;
                savedPosition = i;
            }
        }

        return new System.ValueTuple<Transform, Transform>(enterPositions[savedPosition], sitPositions[savedPosition]);
    }

    public System.ValueTuple<Transform, Transform> Give_PassengerExitPositions()
    {
        // Returns the door picked by the last Give_PassengerPositions call, so that call must come
        // first.
        return new System.ValueTuple<Transform, Transform>(enterPositions[savedPosition], sitPositions[savedPosition]);
    }

    public Transform Give_ParentPlace()
    {
        return parentHere;
    }

    public Transform Give_CameraNewPosition()
    {
        // Uses the same remembered door index as the passenger positions.
        return cameraPositions[savedPosition];
    }

}
