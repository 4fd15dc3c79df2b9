using UnityEngine;
using UnityEngine.Splines;

/// <summary>
/// Moves the trolley between two splines by converting a world position into an elapsed time on the
/// target rail.
/// </summary>
public class QM_TrolleyPositionJumper : MonoBehaviour
{
    [Header("Trolley Engines")]
    [Space(5)]
    [SerializeField] private SplineAnimate      trainEngine;
    [SerializeField] private Trolley_MovementAnimation trolleyMovementAnimation;
    [SerializeField] private Sound_SoundPlayer     soundPlayer;

    [Space(5)]
    [SerializeField] private SplineContainer    railA;
    [SerializeField] private SplineContainer    railB;


    [Space(8)]
    [Header("Camera Engines")]
    [Space(5)]
    [SerializeField] private CameraFollow       cameraFollow;

    [Space(8)]
    [Header("Jump Points")]
    [Space(5)]
    [SerializeField] private Transform trolley_resetPosition;
    [SerializeField] private Transform trolley_awnseredPosition;
    [SerializeField] private Transform camera_quizPosition;
    [SerializeField] private Transform camera_resetPosition;



    private void Start()
    {
        trainEngine.Container = railA;
    }

    public void ChangeRail_CorrectAwnser()
    {
        // Sampling the current position keeps the trolley in place visually when it switches to
        // railB.
        Vector3 currentWorldPosition = trainEngine.transform.position;

        //Collect the elapsed time on the rail.
        float equivalentTime = GetEquivalentElapsedTimeOn(currentWorldPosition, railB);

        // Switch to the target rail and set the elapsed time.
        trainEngine.Container = railB;

        trainEngine.ElapsedTime = equivalentTime;
    }

    public void ChangeRail_ResetToStartPosition()
    {
        //Collect the elapsed time on the rail.
        float equivalentTime = GetEquivalentElapsedTimeOn(trolley_resetPosition.position, railA);
     
        // Switch to the target rail and set the elapsed time.
        trainEngine.Container = railA;

        trainEngine.ElapsedTime = equivalentTime;



        cameraFollow.JumpStraightToPositionWithNoMovement(camera_resetPosition);
    }

    public void ChangeRail_ToAwnserPosition()
    {
        //Collect the elapsed time on the rail.
        float equivalentTime = GetEquivalentElapsedTimeOn(trolley_awnseredPosition.position, railA);



        // Switch to the target rail and set the elapsed time.
        trainEngine.Container = railA;

        trainEngine.ElapsedTime = equivalentTime;


        soundPlayer.FadeIn("Loop", 1f);
    }

    public void ChangeRail_JumpToTest()
    {
        cameraFollow.JumpToJudgePosition(camera_quizPosition);

        soundPlayer.FadeOut("Loop", 1f);
    }

    public void ResetTrolleySound()
    {
        soundPlayer.FadeIn("Loop", 1f);
    }

    public void SoundEffectNoSkip()
    {
        soundPlayer.FadeIn("Loop", 1f);
    }

    /// <summary>
    /// Brute-force nearest-point search at a fixed step of fixedDeltaTime, so accuracy does not
    /// vary with frame rate. Example: duration 10 and a step of 0.02 give 500 samples.
    /// </summary>
    private float GetEquivalentElapsedTimeOn(Vector3 targetWorldPosition, SplineContainer rail)
    {
        float closestTime = 0f;
        float closestDistance = Mathf.Infinity;

        //Get the Duration of the spline.
        float duration = trainEngine.Duration;

        //Variable to make spline follow it.
        float t = 0f;


        while (t <= 1f)
        {
            
            Vector3 pointOnSpline = rail.EvaluatePosition(t);

            float distance = Vector3.Distance(targetWorldPosition, pointOnSpline);

            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestTime = t * duration;
            }

            t += Time.fixedDeltaTime / duration;
        }

        return closestTime;
    }
}
