/*
 * Drives one scene camera that watches the trolley, reading its position each frame from
 * AC_Manager.instance.GetTrolleyPos(). One of the Start_ methods or MoveBetween_Start places the
 * camera, stores what its mode needs and selects cameraBehavior. Update then dispatches each frame
 * to that mode's routine, and Fixed has no routine, so the camera stays where it was placed. The
 * two stepped modes share motionCamera, which goes from Wait to Move to End and returns to Wait
 * only when a start method runs again. GiveCameraData copies this camera's view onto another
 * camera.
 */
using UnityEngine;

public class AC_Camera : MonoBehaviour
{
    /// <summary>
    /// Interpolation factor per second for the RotateTowardsTarget turn; it is multiplied by
    /// Time.deltaTime, so at 60 fps each frame covers about a sixth of the remaining angle.
    /// </summary>
    private float rotateTowards_rotationSpeed = 10f;

    [SpaceAttribute(15f)]
    [SerializeField] public float distance = 10;
    /// <summary>
    /// Written by AC_CameraSystem on each check: the distance from this camera to the trolley
    /// collider's transform position.
    /// </summary>
    public float distanceFromObject;


    [SpaceAttribute(20f)]
    [SerializeField] private CameraBehavior cameraBehavior;

    private void Start()
    {
        theCamera = GetComponent<Camera>();
    }

    /// <summary>
    /// Copies field of view, rotation and position from theCamera onto cam, so cam shows what this
    /// camera sees; it reads theCamera, so it needs Start to have run.
    /// </summary>
    public void GiveCameraData(ref Camera cam)
    {
        cam.fieldOfView = theCamera.fieldOfView;
        cam.transform.rotation = theCamera.transform.rotation;
        cam.transform.position = theCamera.transform.position;
    }

    private void Update()
    {
        // There is no case for Fixed: that mode leaves the transform as Start_Fixed set it.
        switch (cameraBehavior)
        {
            case CameraBehavior.MoveWithTarget:
                MoveWithTarget(AC_Manager.instance.GetTrolleyPos());
                break;

            case CameraBehavior.RotateTowardsTarget:
                RotateTowardsTarget(AC_Manager.instance.GetTrolleyPos());
                break;

            case CameraBehavior.MoveBetween2Points:
                MoveBetween2Points(AC_Manager.instance.GetTrolleyPos());
                break;

        }
    }

    public void SetFOV(float fov)
    {
        theCamera.fieldOfView = fov;
    }

    public void SetDistance(float distance)
    {
        this.distance = distance;
    }


    //Just be fixed and stay
    public void Start_Fixed(Quaternion startRot, Vector3 startPosition)
    {
        transform.position = startPosition;
        transform.rotation = startRot;
        cameraBehavior = CameraBehavior.Fixed;
    }


    //Mantain the same distance from target as it can
    private Vector3 offset;
    private Vector3 currentVelocity;
    public void Start_MoveWithTarget(Quaternion startRot, Vector3 startPosition, Vector3 target)
    {
        transform.position = startPosition;
        transform.rotation = startRot;
        // offset is the camera's position relative to the target at setup time; MoveWithTarget
        // keeps adding it to the current target position.
        offset = transform.position - target;
        cameraBehavior = CameraBehavior.MoveWithTarget;
    }
    private void MoveWithTarget(Vector3 target)
    {
        // Follows only while the target is in the viewport; otherwise the camera holds still until
        // the target is in view again.
        if (IsInSight(target) == false) { return; }

        Vector3 desiredPosition = target  + offset;
        // SmoothDamp eases toward desiredPosition, keeping its speed between frames in
        // currentVelocity.
        transform.position = Vector3.SmoothDamp(transform.position, desiredPosition, ref currentVelocity, 0.25f * Time.deltaTime);
    }


    //Do a first stillness, center with the target, them move following it together until a certain distance
    private float rotateTowards_followDistance;
    public void Start_RotateTowardsTarget(Vector3 startPosition, Quaternion startRotation, float followDistance)
    {
        transform.position = startPosition;
        transform.rotation = startRotation;

        // Used twice: the target must come closer than this before the turn starts, and the mode
        // ends once it is this far away again.
        rotateTowards_followDistance = followDistance;
        motionCamera = MotionCamera.Wait;
        cameraBehavior = CameraBehavior.RotateTowardsTarget;

    }
    private void RotateTowardsTarget(Vector3 target)
    {
        switch (motionCamera)
        {
            case MotionCamera.Wait:

                // Wait passes to Move only when the target is within follow distance, inside the
                // viewport and within 20 degrees of the view centre on both axes; any failed test
                // retries next frame.
                if (Vector3.Distance(transform.position, target) > rotateTowards_followDistance) { return; }
                if (IsInSight(target) == false) { return; }
                if (IsInCenter(target, 20f) == false) { return; }

                motionCamera = MotionCamera.Move;

                break;

            case MotionCamera.Move:

                // Lerp with t = rotateTowards_rotationSpeed * deltaTime turns part of the way
                // toward the target each frame; if deltaTime exceeds 0.1, t goes above 1 and
                // Quaternion.Lerp clamps it, so the camera faces the target at once.
                Quaternion rotation = Quaternion.LookRotation((target - transform.position).normalized);
                transform.rotation = Quaternion.Lerp(transform.rotation, rotation, rotateTowards_rotationSpeed * Time.deltaTime);

                // While the target is nearer than the follow distance the camera keeps turning;
                // once it is at or beyond it, the mode stops in End with its last rotation.
                if (Vector3.Distance(transform.position, target) < rotateTowards_followDistance) { return; }

                motionCamera = MotionCamera.End;

                break;

            case MotionCamera.End:
                break;

        }
    }


    //Start in a certain position, ends in another, lerping smooth, until gets close to the target
    private float moveBetweenFollowStart;

    private float moveBetweenCounter;
    private Vector3 moveBetweenStartPos;
    private Vector3 moveBetweenEndPos;

    private Vector3 moveBetween_EvaluateStart;
    private Vector3 moveBetween_EvaluateLast;
    /// <summary>
    /// The camera slides from startPosition to endposition as the target moves from startEvaluate
    /// toward endEvaluate; followStart is the distance the target must come within before sliding
    /// begins.
    /// </summary>
    public void MoveBetween_Start(Vector3 startPosition, Vector3 endposition, Vector3 startEvaluate, Vector3 endEvaluate, Quaternion startRotation, float followStart)
    {
        transform.position = startPosition;
        transform.rotation = startRotation;

        motionCamera = MotionCamera.Wait;

        moveBetweenCounter = 0;
        moveBetweenFollowStart = followStart;
        moveBetweenStartPos = startPosition;
        moveBetween_EvaluateStart = startEvaluate;
        moveBetween_EvaluateLast = endEvaluate;
        moveBetweenEndPos = endposition;
    
        cameraBehavior = CameraBehavior.MoveBetween2Points;
    }
    private void MoveBetween2Points(Vector3 target)
    {
        switch (motionCamera)
        {
            case MotionCamera.Wait:

                // Wait moves on when the target is within moveBetweenFollowStart and visible;
                // unlike RotateTowardsTarget there is no centring check.
                if (Vector3.Distance(transform.position, target) > moveBetweenFollowStart) { return; }
                if (IsInSight(target) == false) { return; }

                motionCamera = MotionCamera.Move;

                break;

            case MotionCamera.Move:

                // Progress comes from where the target lies along the evaluate segment, not from
                // time, so the camera tracks the target's progress, moving back if the target
                // does, always within 0 to 1.
                moveBetweenCounter = MoveBetweenProgress(moveBetween_EvaluateStart, moveBetween_EvaluateLast, target);                    
                transform.position = Vector3.Lerp(moveBetweenStartPos, moveBetweenEndPos, moveBetweenCounter);                    
                // The mode ends when progress reaches 1 or when the target is at or beyond
                // moveBetweenFollowStart from the new camera position; while it stays nearer and
                // progress is below 1, Move repeats next frame.
                if(moveBetweenCounter >= 1f) { motionCamera = MotionCamera.End;}
                if (Vector3.Distance(transform.position, target) < moveBetweenFollowStart) { return; }

                motionCamera = MotionCamera.End;
                break;

            case MotionCamera.End:
                break;

        }
    }

    
    /// <summary>
    /// Projects the target's offset from startPos onto the startPos-to-endPos direction and divides
    /// by the segment length, clamped to 0..1. Example: start (0,0,0), end (10,0,0), current
    /// (4,3,0) gives dot 4 over length 10, so 0.4; points before start give 0 and past end give 1.
    /// A zero-length segment returns 0 instead of dividing by zero.
    /// </summary>
    float MoveBetweenProgress(Vector3 startPos, Vector3 endPos, Vector3 currentPos)
    {
        Vector3 travelVector = endPos - startPos;
        Vector3 currentVector = currentPos - startPos;

        float travelLength = travelVector.magnitude;

        if (travelLength == 0)
            return 0;

        return Mathf.Clamp01(Vector3.Dot(currentVector, travelVector.normalized) / travelLength);
    }


    //-------------------
    private bool IsInSight(Vector3 target)
    {
        Vector3 directionToTarget = target - theCamera.transform.position;

        if (Vector3.Dot(theCamera.transform.forward, directionToTarget.normalized) < 0)
        {
            // Target is behind the camera, so not visible
            return false;
        }

        Vector3 viewportPoint = theCamera.WorldToViewportPoint(target);

        // Check if the x and y coordinates of the viewport point are within the 0 to 1 range
        // and if the z coordinate is greater than 0 (in front of the camera)
        if (viewportPoint.z > 0 && viewportPoint.x >= 0 && viewportPoint.x <= 1 && viewportPoint.y >= 0 && viewportPoint.y <= 1) { return true; }

        return false;

    }


    /// <summary>
    /// threshold is in degrees. Forward and the direction to the target are flattened onto the
    /// plane with normal camera up for the first angle and onto the plane with normal camera right
    /// for the second, so each angle measures deviation along one screen axis; both must be at most
    /// threshold.
    /// </summary>
    public bool IsInCenter(Vector3 target, float threshold)
    {
        Vector3 directionToTarget = (target - theCamera.transform.position).normalized;

        float verticalAngle = Vector3.Angle(Vector3.ProjectOnPlane(theCamera.transform.forward, theCamera.transform.up), Vector3.ProjectOnPlane(directionToTarget, theCamera.transform.up));
        float horizontalAngle = Vector3.Angle(Vector3.ProjectOnPlane(theCamera.transform.forward, theCamera.transform.right), Vector3.ProjectOnPlane(directionToTarget, theCamera.transform.right));

        if (verticalAngle <= threshold && horizontalAngle <= threshold)
        {
            // Target is centered horizontally and vertically
            return true;
        }
        else
        {
            // Target is not centered
            return false;
        }
    }

    //---- THINGS----//
    public enum CameraBehavior
    {
        Fixed,
        MoveWithTarget,
        RotateTowardsTarget,
        MoveBetween2Points,
    }

    //----------------
    private MotionCamera motionCamera;
    /// <summary>
    /// Sub-state shared by RotateTowardsTarget and MoveBetween2Points: Wait for the trigger
    /// condition, Move while active, End once finished.
    /// </summary>
    private enum MotionCamera
    {
        Wait,
        Move,
        End,
    }

    //------
    [HideInInspector] public bool onCamCurrent;
    /// <summary>
    /// onCamPrevius holds the result of the previous check and onCamCurrent the latest;
    /// AC_CameraSystem compares them to detect changes.
    /// </summary>
    [HideInInspector] public bool onCamPrevius;

    /// <summary>
    /// Set from this GameObject's Camera in Start; the visibility helpers and GiveCameraData read
    /// it.
    /// </summary>
    [HideInInspector] public Camera theCamera;

}
