/*
 * Moves the player along a spline when AG_Manager starts a Walk action, bobbing the eyes while
 * walking and calling ActionEnded once the spline's duration is reached. A three-state machine in
 * Update picks walking, dying or nothing, and SetNewWalkPath and JumpToDie are the only methods
 * that change its state. Dying slides the eyes and blood transforms toward fixed local targets
 * each frame.
 */
using UnityEngine;
using UnityEngine.Splines;

public class AG_PlayerMovement : MonoBehaviour
{
    State state;

    [Header("--THE WALK--")]
    [Space(5)]
    [SerializeField] SplineAnimate walkingEngine;
    [SerializeField] float walkSpeed;

    [SerializeField] Sound_SoundPlayer soundo;

    [Space(10)]
    [Header("--THE Boop--")]
    [Space(5)]
    [SerializeField] Transform eyes;
    [SerializeField] float bopAmount;
    [SerializeField] float bopSpeed;

    Vector3 startPos;
    float bopCounter;

    bool doTheMove;

    [Space(10)]
    [Header("--THE DIE--")]
    [Space(5)]
    [SerializeField] Transform blood;

    Vector3 bloodTarget = new Vector3 ( 0.0f, 0.0f, 0.5f);

    private void Start()
    {
        // Captured once so the bob swings around the rest position instead of adding up over
        // frames.
        startPos = eyes.transform.localPosition;
    }

    void Update()
    {
        switch (state)
        {
            case State.Idle:
                break;
            case State.Walk:
                TheBooping();
                // True on the first frame at or past the end; switching to Idle makes ActionEnded
                // run only once per walk.
                if (TheWalking())
                {
                    AG_Manager.instance.ActionEnded();
                    soundo.FadeOut("Loop", 0.5f);
                    state = State.Idle;
                }
                break;
            case State.Die:
                TheDying();
                break;
            default:
                break;
        }
    }

    bool TheWalking()
    {
        // Advances the spline animation by hand, scaled by walkSpeed: with walkSpeed 2, one second
        // of play covers two seconds of the spline's duration.
        walkingEngine.ElapsedTime += Time.deltaTime * walkSpeed;
        if(walkingEngine.ElapsedTime >= walkingEngine.Duration)
        {
            return true;
        }
        return false;
    }

    void TheBooping()
    {
        eyes.localPosition = new Vector3(startPos.x, startPos.y + Mathf.Sin(Time.time * bopSpeed) * bopAmount, startPos.z);
    }

    void TheDying()
    {
        // MoveTowards moves at most the given step per frame and stops exactly on the target
        // without overshooting.
        eyes.localPosition = Vector3.MoveTowards(eyes.localPosition, Vector3.up * 0.2f, 0.5f * Time.deltaTime);
        blood.localPosition = Vector3.MoveTowards(blood.localPosition, bloodTarget, 0.05f * Time.deltaTime);
    }

    public void SetNewWalkPath(SplineContainer newTrack)
    {
        walkingEngine.Container = newTrack;
        // Restarting at zero matters; a time left past the old duration would end the new walk on
        // its first frame.
        walkingEngine.ElapsedTime = 0;
        soundo.FadeIn("Loop", 0.5f);
        state = State.Walk;
    }

    public void JumpToDie()
    {
        // Leaving Walk also stops the walk check, so a walk cut short by death never calls
        // ActionEnded.
        state = State.Die;
    }

    enum State
    {
        Idle,
        Walk,
        Die
    }
}
