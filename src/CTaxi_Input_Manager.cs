/*
 * Turns the mouse position into steering input for the taxi by raycasting onto the ground.
 * Acceleration grows with the flat distance from the car to the cursor, and a cursor roughly
 * behind the car switches to reverse, which also flips the sign of turn and acceleration. A flip
 * flag marks the call in which the direction changes. A separate method moves a marker to the
 * cursor's ground point.
 */
using System.ComponentModel.Design.Serialization;
using UnityEngine;

public class CTaxi_Input_Manager : MonoBehaviour
{
    /// <summary>
    /// Position and facing of the car, used as the origin for all distance and angle math.
    /// </summary>
    [SerializeField] private Transform trolleyReference;
    [SerializeField] private Transform marker;

    [Space(10)]
    [SerializeField] private float _Input_Accel;
    [SerializeField] private float _Input_Turn;
    [SerializeField] private bool _Input_Forward;
    [SerializeField] private bool _Input_JustFlip;

    [Space(10)]
    [SerializeField] private float distanceDeadZone;
    /// <summary>
    /// Distance beyond the dead zone that gives full acceleration.
    /// </summary>
    [SerializeField] private float distanceDMax;
    /// <summary>
    /// Angle in degrees that maps to full turn.
    /// </summary>
    [SerializeField] private float maxAngle;

    [Space(10)]
    [SerializeField] private LayerMask groundMask;

    private Vector3 target;
    private Vector3 markerTarget;
    private float yLevel;
    /// <summary>
    /// Forward flag from the previous GetInput call, used to detect a flip.
    /// </summary>
    private bool pForwards;

    /// <summary>
    /// When the ray misses the ground, the values from the last hit are returned unchanged.
    /// </summary>
    public (float, float, bool, bool) GetInput()
    {
        Ray mideRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(mideRay, out RaycastHit hit, Mathf.Infinity, groundMask))
        {
            target = hit.point;
            target.y = yLevel;
            Vector3 carToTarget = target - trolleyReference.position;
            // Flattened so only horizontal distance and direction count.
            carToTarget.y = 0;

            float rawDistance = carToTarget.magnitude;
            // Example: dead zone 2, max 10 and a cursor 7 units away give 5, so acceleration is
            // 0.5.
            float clampedDistance = Mathf.Clamp(rawDistance - distanceDeadZone, 0f, distanceDMax);

            _Input_Accel = clampedDistance / distanceDMax;

            Vector3 forward = trolleyReference.forward;
            forward.y = 0;
            carToTarget.Normalize();

            // Determine if reversing
            pForwards = _Input_Forward;

            // Dot ≥ -0.5 keeps forward for targets within about 120° of the facing; only targets
            // further behind select reverse.
            _Input_Forward = Vector3.Dot(forward, carToTarget) >= -0.5f;
            // Angles are measured from the backward facing when reversing, so steering stays
            // within the same clamp.
            Vector3 refVec = _Input_Forward ? forward : -forward;
            
            float angle = Mathf.Clamp(Vector3.SignedAngle(refVec, carToTarget, Vector3.up), -maxAngle, maxAngle);
            // Clamped angle over maxAngle yields a turn value from -1 to 1.
            _Input_Turn = angle / maxAngle;

            _Input_Turn *= _Input_Forward ? 1f : -1f;
            _Input_Accel *= _Input_Forward ? 1f : -1f;

            // True only in the call where the direction differs from the previous call; each
            // GetInput call updates the comparison.
            _Input_JustFlip = (pForwards == _Input_Forward) ? false : true;
        }

        return (_Input_Turn, _Input_Accel, _Input_Forward, _Input_JustFlip);
    }

    public void MoveMouseMarker()
    {
        Ray mideRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(mideRay, out RaycastHit hit, Mathf.Infinity, groundMask))
        {
            markerTarget = hit.point;
        }

        // With a step of 600 units the marker reaches the hit point in one call unless it is
        // farther than that.
        marker.position = Vector3.MoveTowards(marker.position, markerTarget, 600f);
    }
}
