using UnityEngine;
using UnityEngine.Splines;
using UnityEngine.Animations;

/// <summary>
/// Moves the train from railA onto railB at the point of railB closest to where it is, instead of
/// restarting it at the start of railB.
/// </summary>
public class TrainControl_RailSwitcher : MonoBehaviour
{
    [SerializeField] private SplineAnimate trainEngine;


    [Space(20f),SerializeField] private SplineContainer railA;
    [SerializeField] private SplineContainer railB;

    [Space(20f),SerializeField] private float speed;

    private bool stopTrain;

    private void Start()
    {
        trainEngine.Container = railA;
    }

    public void ChangeRail()
    {
        // Read this before the container changes, while the transform still sits on railA.
        var original = trainEngine.transform.position;
        float matchingTime = GetEquivalentElapsedTimeOnRailB(original);
        trainEngine.Container = railB;
        trainEngine.ElapsedTime = matchingTime;
    }

    /// <summary>
    /// Samples railB in steps of one frame's unscaled deltaTime over the duration, so it also ends
    /// while time is stopped, and returns the time of the closest sample. Ties keep the earlier
    /// one. At 60 fps a 10 s duration gives about 600 samples, about 0.017 s apart. railB is
    /// measured against the current rail's Duration.
    /// </summary>
    private float GetEquivalentElapsedTimeOnRailB(Vector3 targetWorldPosition) {
        float bestTime = 0f;
        float bestDistance = float.PositiveInfinity;

        for (float t = 0; t <= trainEngine.Duration; t += Time.unscaledDeltaTime) {
            Vector3 posB = railB.EvaluatePosition(t / trainEngine.Duration);
            float dist = Vector3.Distance(targetWorldPosition, posB);
            if (dist < bestDistance) {
                bestDistance = dist;
                bestTime = t;
            }
        }

        return bestTime;
    }

    private void SwitchSpline(SplineContainer railA, SplineContainer railB, SplineAnimate splineAnimate)
    {
        float currentTime = splineAnimate.ElapsedTime;
        float duration = splineAnimate.Duration;

        // 1. Get current position and direction on A
        Vector3 currentPositionA = railA.EvaluatePosition(currentTime / duration);
        Vector3 currentTangentA = railA.EvaluateTangent(currentTime / duration);
        currentTangentA.Normalize();

        // 2. Find best matching time on B
        float bestTime = 0f;
        float bestDistance = float.PositiveInfinity;
        float duration2 = splineAnimate.Duration;
        for (float t = 0; t <= duration2; t += Time.deltaTime)
        {
            Vector3 posB = railB.EvaluatePosition(t / duration2);
            float dist = Vector3.Distance(currentPositionA, posB);
            if (dist < bestDistance)
            {
                bestDistance = dist;
                bestTime = t;
            }
        }

        // 3. Check direction alignment at that point
        Vector3 tangentB = railB.EvaluateTangent(bestTime / duration2);
        tangentB.Normalize();
        float dot = Vector3.Dot(currentTangentA, tangentB);
        // A negative dot product means railB runs the other way here, so the time is pushed one
        // step forward and clamped to the duration.
        if (dot < 0f) // not aligned
        {
            bestTime = Mathf.Clamp(bestTime + Time.deltaTime, 0f, duration2);
        }

        // 4. Assign new container and elapsed time
        splineAnimate.Container = railB;
        splineAnimate.ElapsedTime = bestTime;
        
    }
}
