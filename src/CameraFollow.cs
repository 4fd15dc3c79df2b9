/*
 * Moves a camera over the XZ plane after a target. Each Update, unless pauseCamera is set, it uses
 * one of two modes. FPS mode only sets a local shake offset. Normal mode first removes last
 * frame's shake. While the target is inside trolleyDetector, it then glides toward the clamped
 * target or judge position plus offset. Last, it adds a fresh sum of three shakes. Public calls
 * start the shakes, switch the follow point, and change the FOV. Coroutines animate a small zoom
 * and blend the offset toward per-direction presets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Set to the most recent CameraFollow to run Awake. CameraFovResizer reports its fitted FOV
    /// through this.
    /// </summary>
    public static CameraFollow instance;

    public enum OffsetByDirection
    {
        Down = 0,
        Right = 1,
        Left = 2,
        Diagonal = 3,
    }

    /// <summary>
    /// Added to the clamped follow point. A y of 0 keeps the camera at its current height.
    /// </summary>
    [SerializeField] private Vector3 offset = new Vector3(80, 0, 80);
    /// <summary>
    /// Passed to SmoothDamp as the smooth time in seconds, so a larger value gives a slower camera.
    /// </summary>
    [SerializeField] private float smoothSpeed = 500f;

    /// <summary>
    /// Impact shake: a random offset up to 0.15 units that shrinks linearly to zero over 1 second.
    /// </summary>
    private float shakeDuration = 1.0f;
    private float shakeDistance = .15f;

    /// <summary>
    /// Error shake: 8 side-to-side jolts along the camera's right axis. Each jolt lasts 0.1 s, and
    /// its size is 0.2 divided by the jolt number.
    /// </summary>
    private int errorShakeIteration = 8;
    private float errorDurationPerShake = .1f;
    private float errorShakeDistance = .2f;
    private float errorShakeLeftRight = 1f;

    /// <summary>
    /// Constant shake: a new random offset of up to 0.02 units every 0.02 seconds.
    /// </summary>
    private float constantShakeFrequency = .02f;
    private float constantShakePOWER = .02f;

    private float zoomABitTime = .125f;

    [SerializeField] private bool fpsCam;

    [Space(20)]
    [SerializeField] private Transform cameraTrans;
    [SerializeField] private Transform targetToFollow;

    [Space(20)]
    private Transform judgePosition;
    private Vector3 targetPosition;
    /// <summary>
    /// SmoothDamp keeps its state here, so it must persist from frame to frame.
    /// </summary>
    private Vector3 velocity;

    [Space(20)]
    [SerializeField] private BoxCollider movementBounds;
    /// <summary>
    /// The camera follows only while the target's position is inside this box.
    /// </summary>
    [SerializeField] private BoxCollider trolleyDetector;

    [Space(50)]
    [SerializeField] private Transform offsetGetEr;
    [SerializeField] private Transform offsetLookEr;

    private Camera cam;

    private bool goToJudgePosition;
    
    [HideInInspector] public bool pauseCamera;

    private float shakeTimeElapsed;
    private bool isShaking = false;

    private int errorShakeIterationCounter;
    private float errorDurattionPerShakeCounter;
    private float errorShakeDistanceCurrent;
    private bool isErrorShaking = false;
    private Vector3 errorShakeOffset;

    //constant "earthquake" shake
    private bool doConstantShake;
    private float constantShakeCounter;
    private Vector3 constantShake;

    // The shake added last frame, taken off again before the next one is added.
    private Vector3 appliedShake;

    /// <summary>
    /// Base FOV read in Awake. ZoomABit aims at 95% of it or back to it.
    /// </summary>
    private float ogFov;
    private bool overridenFov;

    private float currentFov;
    private float targetFov;
    private float zoomABitCounter;
    private Coroutine zoomABitRoutine;

    //offset stuff...?
    #region FUCK OFFSET BY DIRECTION SHIT!
    [SerializeField] private Vector3 _DownFollowOffset = new Vector3(80, 0, 85);
    [SerializeField] private Vector3 _RightFollowOffset = new Vector3(70, 0, 70);
    [SerializeField] private Vector3 _LeftFollowOffset = new Vector3(95, 0, 65);
    [SerializeField] private Vector3 _DiagonalFollowOffset = new Vector3(95, 0, 65);

    /// <summary>
    /// Evaluated over blend progress from 0 to 1 to scale smoothSpeed while the offset moves.
    /// </summary>
    [SerializeField] private AnimationCurve _smoothSpeedHelper;

    private float originalMoveSpeed;

    private float offsetMoveDuration = .75f;
    private float offsetMoveCounter;
    private Vector3 offsetCurrent;
    private Vector3 offsetTarget;
    private Coroutine offsetMoveRoutine;

    #endregion

    /// <summary>
    /// The Camera is taken from cameraTrans, or from its children if it has none. originalMoveSpeed
    /// is captured here and used as the baseline for the curve scaling.
    /// </summary>
    private void Awake()
    {
        instance = this;
        cam = cameraTrans.GetComponent<Camera>();
        if(cam == null) { cam = cameraTrans.GetComponentInChildren<Camera>(); }

        ogFov = cam.fieldOfView;

        originalMoveSpeed = smoothSpeed;
    }

    private void Update()
    {
        if (pauseCamera)
            return;

        if (fpsCam)
        {
            FpsFollow();
            return;
        }

        NormalFollow();
    }

    //FOCUS ON CAM!
    private void NormalFollow()
    {
        // The camera only follows while the trolley is inside the detector box; otherwise it holds
        // position but still shakes around it.
        cameraTrans.position -= appliedShake;
        // Only the target is tested against the detector, even when heading to the judge position.
        if (trolleyDetector.bounds.Contains(targetToFollow.position))
        {
            // Calculate the target position
            targetPosition = (!goToJudgePosition) ? targetToFollow.position : judgePosition.position;

            // Clamp the target position within the bounds
            var vec1 = movementBounds.bounds.min;
            var vec2 = movementBounds.bounds.max;

            // With bounds x from 0 to 100 and the target at x 130, Xpos becomes 100.
            float Xpos = Mathf.Clamp(targetPosition.x, vec1.x, vec2.x);
            float Zpos = Mathf.Clamp(targetPosition.z, vec1.z, vec2.z);

            var desiredPos = (new Vector3(Xpos, cameraTrans.position.y, Zpos)) + offset;

            // Smoothly move the camera towards the target position with an offset
            cameraTrans.position = Vector3.SmoothDamp(cameraTrans.position, desiredPos, ref velocity, smoothSpeed);
        }

        //                                                  SHAKY CAM ON OFFSET V
        appliedShake = GetShakeOffset() + GetErrorShakeCamera() + GetConstantShakeOffset();
        cameraTrans.position += appliedShake;
    }

    /// <summary>
    /// Only the impact shake applies here; the error and constant shakes are not sampled. The local
    /// position is zero when no shake is active.
    /// </summary>
    private void FpsFollow()
    {
        //local position because cameraTrans is inside head.. hopefully followTarget is the head...
        cameraTrans.localPosition = GetShakeOffset();
    }

    /// <summary>
    /// Does not snap. NormalFollow glides toward the judge position, and only while the target is
    /// inside the detector.
    /// </summary>
    public void JumpToJudgePosition(Transform judgePosition)
    {
        this.judgePosition = judgePosition;
        goToJudgePosition = true;
    }

    public void JumpToFollowTrainAgain()
    {
        goToJudgePosition = false;
    }

    /// <summary>
    /// Snaps at once, keeping the current height. The SmoothDamp velocity is left as it was.
    /// </summary>
    public void JumpStraightToPositionWithNoMovement(Transform position)
    {
        //just jump camera there because it is easier.. hopefully...im tired....
        cameraTrans.position = (new Vector3(position.position.x, cameraTrans.position.y, position.position.z)) + offset;
    }

    /// <summary>
    /// Tests only the target's pivot point, so an object partly on screen with its pivot off screen
    /// returns false.
    /// </summary>
    public bool IsInSight(Transform target)
    {
        // Check if the object is in front of the camera
        Vector3 toTarget = target.position - cameraTrans.position;
        // A negative dot product means the target is behind the camera.
        if (Vector3.Dot(cameraTrans.forward, toTarget.normalized) < 0) return false;

        // Check if the object is within the camera's viewport
        Vector3 viewportPosition = cam.WorldToViewportPoint(target.position);
        if (viewportPosition.z > 0 && viewportPosition.x >= 0 && viewportPosition.x <= 1 && viewportPosition.y >= 0 && viewportPosition.y <= 1)
            return true;

        return false;
    }

    #region Shake
    Vector3 GetShakeOffset()
    {
        if (!isShaking)
            return Vector3.zero;

        // For example, 0.5 s into the 1 s shake the factor is 0.5, so the radius is at most 0.075.
        float dampingFactor = Mathf.Clamp01(1f - (shakeTimeElapsed / shakeDuration));
        float dynamicShakeDistance = shakeDistance * dampingFactor;

        Vector3 shakeOffset = UnityEngine.Random.insideUnitSphere * dynamicShakeDistance;
        shakeTimeElapsed += Time.deltaTime;

        // Time is advanced after sampling, so the frame that reaches the duration returns zero.
        if (shakeTimeElapsed >= shakeDuration)
        {
            isShaking = false;
            return Vector3.zero;
        }

        return shakeOffset;
    }

    /// <summary>
    /// Calling again during a shake restarts it at full strength.
    /// </summary>
    public void DoShakeCamera()
    {
        shakeTimeElapsed = 0f;
        isShaking = true;
    }

    /// <summary>
    /// Holds a fixed offset for each 0.1 s interval. When an interval ends, the direction flips and
    /// the size becomes 0.2 divided by the jolt number: 0.2, 0.1, 0.067 and so on. It ends once the
    /// count passes 8.
    /// </summary>
    Vector3 GetErrorShakeCamera()
    {
        if (!isErrorShaking) return Vector3.zero;

        errorDurattionPerShakeCounter -= Time.deltaTime;
        if(errorDurattionPerShakeCounter < 0)
        {
            //Next iteration!
            errorShakeIterationCounter++;

            if(errorShakeIterationCounter > errorShakeIteration)
            {
                //We have gone past allowed number of shake.. END!
                isErrorShaking = false;
                errorShakeOffset = Vector3.zero;
            }
            
            //We are starting new loop.. reset counter
            errorDurattionPerShakeCounter = errorDurationPerShake;

            //Change move direction
            errorShakeLeftRight *= -1;

            errorShakeDistanceCurrent = errorShakeDistance / errorShakeIterationCounter;

            errorShakeOffset = (cameraTrans.right) * (errorShakeLeftRight * errorShakeDistanceCurrent);
        }

        return errorShakeOffset;
    }

    /// <summary>
    /// Computes the first jolt at once, so it shows on the next frame.
    /// </summary>
    public void DoErrorShakeCamera()
    {
        errorDurattionPerShakeCounter = errorDurationPerShake;
        errorShakeIterationCounter = 1;
        errorShakeDistanceCurrent = errorShakeDistance;

        errorShakeDistanceCurrent = errorShakeDistance / errorShakeIterationCounter;

        errorShakeOffset = (cameraTrans.right) * (errorShakeLeftRight * errorShakeDistanceCurrent);
        isErrorShaking = true;
    }

    /// <summary>
    /// Passing true picks a first random offset right away. Passing false makes the shake return
    /// zero, and NormalFollow then removes the last applied offset.
    /// </summary>
    public void DoConstantShake(bool doit)
    {
        doConstantShake = doit;

        if (!doConstantShake)
            return;

        constantShakeCounter = constantShakeFrequency;
        constantShake = UnityEngine.Random.insideUnitSphere * constantShakePOWER;
    }

    Vector3 GetConstantShakeOffset()
    {
        if (!doConstantShake) return Vector3.zero;

        constantShakeCounter -= Time.deltaTime;

        // Each random offset is held until the 0.02 s counter runs out.
        if (constantShakeCounter > 0) return constantShake;

        constantShakeCounter = constantShakeFrequency;
        constantShake = UnityEngine.Random.insideUnitSphere * constantShakePOWER;

        return constantShake;
    }
    #endregion

    /// <summary>
    /// Does not change the current FOV; it only moves the base that ZoomABit aims at.
    /// </summary>
    public void SetOgFov(float newOG)
    {
        ogFov = newOG;
    }

    /// <summary>
    /// Stops any running zoom and starts from the FOV as it is now, even mid-zoom. With ogFov at
    /// 60, zooming in aims at 57.
    /// </summary>
    public void ZoomABit(bool doZoom)
    {
        currentFov = cam.fieldOfView;
        targetFov = doZoom ? ogFov * .95f : ogFov;

        if (zoomABitRoutine != null) StopCoroutine(zoomABitRoutine);
        zoomABitRoutine = StartCoroutine(ZoomABitMachine());
    }

    IEnumerator ZoomABitMachine()
    {
        zoomABitCounter = 0;

        while (zoomABitCounter < zoomABitTime)
        {
            zoomABitCounter += Time.deltaTime;

            cam.fieldOfView = Mathf.Lerp(currentFov, targetFov, zoomABitCounter / zoomABitTime);

            yield return null;
        }

        // Sets the exact target, since the last lerp step may stop short of it.
        cam.fieldOfView = targetFov;
    }

    /// <summary>
    /// Leaves ogFov unchanged. A zoom coroutine that is still running overwrites this value on its
    /// next frame.
    /// </summary>
    public void ChangeFOV(float newFOV)
    {
        cam.fieldOfView = newFOV;
    }

    #region follow direction shit
    /// <summary>
    /// Starts from the current offset, even in the middle of a blend, and reaches the preset in
    /// 0.75 s. A value outside the four cases keeps the previous offsetTarget.
    /// </summary>
    public void SetOffsetDirection(OffsetByDirection direction)
    {
        if (offsetMoveRoutine != null) StopCoroutine(offsetMoveRoutine);

        offsetCurrent = offset;

        switch (direction)
        {
            case OffsetByDirection.Down:
                offsetTarget = _DownFollowOffset;
                break;
            case OffsetByDirection.Right:
                offsetTarget = _RightFollowOffset;
                break;
            case OffsetByDirection.Left:
                offsetTarget = _LeftFollowOffset;
                break;
            case OffsetByDirection.Diagonal:
                offsetTarget = _DiagonalFollowOffset;
                break;
        }

        offsetMoveRoutine = StartCoroutine(MoveOffset());
    }

    IEnumerator MoveOffset()
    {
        offsetMoveCounter = 0;
        while (offsetMoveCounter < offsetMoveDuration)
        {
            offsetMoveCounter += Time.deltaTime;

            offset = Vector3.Lerp(offsetCurrent, offsetTarget, offsetMoveCounter / offsetMoveDuration);
            // After the loop, smoothSpeed keeps the curve's last sampled value.
            smoothSpeed = originalMoveSpeed * _smoothSpeedHelper.Evaluate(offsetMoveCounter / offsetMoveDuration);

            yield return null;
        }

        offset = offsetTarget;
    }
    #endregion

    #region FORMAT ZONE
    /// <summary>
    /// Editor helper. It stores the camera's current displacement from offsetGetEr as the offset.
    /// </summary>
    [ContextMenu("GetOffSet")]
    void GetOffSetFromOffSetReference()
    {
        offset = cameraTrans.position - offsetGetEr.position;
    }

    /// <summary>
    /// Editor helper. It places offsetLookEr at the point the current offset would follow.
    /// </summary>
    [ContextMenu("CheckOffSet")]
    void CheckOffseFromOffSetReference()
    {
        offsetLookEr.position = cameraTrans.position - offset;
    }
    #endregion
}
