/*
 * Moves the camera between a fixed home transform and a target transform chosen at runtime, and
 * blends the field of view from its starting value to newPosFov. Camera_GoToNewPlace stores the
 * target and starts the outward blend, and Camera_GoToNormal starts the return. Each frame, Update
 * drives a shared 0-to-1 counter through MoveCamera until it reaches its goal, then goes idle.
 * Other scripts reach it through the static instance.
 */
using UnityEngine;

public class Camera_Overdriverer : MonoBehaviour
{
    public static Camera_Overdriverer instance;

    enum OverdrivererStates { Idle, ToTarget, ToNormal }
    OverdrivererStates state;


    [Space(10)]

    [SerializeField] Camera theCamera;

    [SerializeField] Transform ogPosition;

    [Space(5)]
    [SerializeField] float newPosFov = 45f;

    float ogFOV;
    [SerializeField] AnimationCurve movementCurve;
    [SerializeField] float movementSpeed = 0.75f;
    /// <summary>
    /// Blend progress between home (0) and target (1); a state change does not reset it, so a new
    /// request continues from wherever the last blend stopped.
    /// </summary>
    float counter;
    Transform newPosition;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        ogFOV = theCamera.fieldOfView;
    }

    private void Update()
    {
        if (state == OverdrivererStates.Idle) { return; }

        if (state == OverdrivererStates.ToTarget)
        {
            if (MoveCamera(1f))
            {
                state = OverdrivererStates.Idle;
            }
        }

        else if (state == OverdrivererStates.ToNormal)
        {
            if (MoveCamera(0f))
            {
                state = OverdrivererStates.Idle;
            }
        }
    }

    bool MoveCamera(float target)
    {
        // At movementSpeed 0.75 the counter changes by 0.75 per second, so a full 0-to-1 run takes
        // about 1.33 s; MoveTowards lands exactly on target, which lets the equality check below
        // end the move.
        counter = Mathf.MoveTowards(counter, target, movementSpeed * Time.deltaTime);
        float myCurve = movementCurve.Evaluate(counter);

        // Both directions lerp from ogPosition toward newPosition, so Camera_GoToNormal relies on
        // Camera_GoToNewPlace having set newPosition first.
        theCamera.transform.position = Vector3.Lerp(ogPosition.position, newPosition.position, myCurve);
        theCamera.transform.rotation = Quaternion.Lerp(ogPosition.rotation, newPosition.rotation, myCurve);

        theCamera.fieldOfView = Mathf.Lerp(ogFOV, newPosFov, myCurve);
        return counter == target;
    }

    public void Camera_GoToNormal()
    {
        state = OverdrivererStates.ToNormal;
    }

    public void Camera_GoToNewPlace(Transform newPosition)
    {
        this.newPosition = newPosition;
        state = OverdrivererStates.ToTarget;
    }
}
