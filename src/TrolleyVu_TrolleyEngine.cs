using UnityEngine;
using UnityEngine.Splines;

public class TrolleyVu_TrolleyEngine : MonoBehaviour
{
    /// <summary>
    /// The order Left, Center, Right must match the order of splineTracks, because track indices
    /// are cast to and from this enum.
    /// </summary>
    private enum TrackSide
    {
        Left,
        Center,
        Right
    }

    [Header("Trolley Movement")]
    [SerializeField]
    private SplineAnimate trolleyEngine;

    private TrackSide currentTrack = TrackSide.Center;

    [SerializeField]
    private SplineContainer[] splineTracks;

    [SerializeField]
    private float speed = 1.5f;

    float transitionDur = 0.25f;

    bool isSwitching = false;
    float transitionTime = 0f;

    TrackSide nextTrack;

    SplineContainer previousSpline;

    SplineContainer targetSpline;

    void Update()
    {
        // Progress moves forward every frame, including during a switch, so the old-spline t keeps
        // advancing while the blend runs.
        trolleyEngine.ElapsedTime += Time.deltaTime * speed;

        if (Input.GetKeyDown(KeyCode.LeftArrow)) 
        {
            TrySwitch(-1);
        }

        if (Input.GetKeyDown(KeyCode.RightArrow)) 
        {
            TrySwitch(1);
        }


        if (isSwitching)
        {
            DoSwitch();
        }
    }

  
    void TrySwitch(int dir)
    {
        // Input is ignored during a switch, so only one transition runs at a time.
        if (isSwitching) return;
        int cur = (int)currentTrack;
        // The clamp keeps the next index inside splineTracks. When already at an edge, next equals
        // cur and the early return skips the switch.
        int next = Mathf.Clamp(cur + dir, 0, splineTracks.Length - 1);

        if (next == cur) return;

        previousSpline = splineTracks[cur];

        targetSpline = splineTracks[next];
        nextTrack = (TrackSide)next;
        transitionTime = 0f;
        isSwitching = true;
    }

    void DoSwitch()
    {
        transitionTime += Time.deltaTime;

        // The blend lasts transitionDur, 0.25 s. SmoothStep eases both ends of it, so at t = 0.5
        // easeT is 0.5.
        float t = Mathf.Clamp01(transitionTime / transitionDur);
        float easeT = Mathf.SmoothStep(0f, 1f, t);

        // 1. Grab trolley transform
        Vector3 worldPos = trolleyEngine.transform.position;

        // 2. Compute T on old spline from the elapsed time
        float oldT = trolleyEngine.ElapsedTime / trolleyEngine.Duration;

        // ElapsedTime can run past Duration, so the value is clamped to keep the spline t within
        // 0..1.
        oldT = Mathf.Clamp01(oldT);

        Vector3 oldPoint = previousSpline.EvaluatePosition(oldT);

        // 3. Map that u → distance along old spline
        float distanceAlong = DistanceAlong(previousSpline.Spline, oldT, 100);

        // 4. Find corresponding point on the new spline by distance
        // The spline gives a local point; the container's transform puts it in world space, as
        // oldPoint is.
        Vector3 corrPoint = targetSpline.transform.TransformPoint(ComputeCorresponding(targetSpline.Spline, distanceAlong, 200));

        // 5. Calculate offset vector (difference between trolley’s raw pos and old spline point)
        Vector3 offset = worldPos - oldPoint;

        // 6. Blend between old spline point and corr point, then add offset
        Vector3 blended = Vector3.Lerp(oldPoint, corrPoint, easeT) + offset;
        trolleyEngine.transform.position = blended;

        // 7. Blend rotations
        Vector3 oldTangent = (Vector3)previousSpline.EvaluateTangent(oldT);
        // The new tangent is taken at the same arc distance, so heading and position line up on
        // both splines.
        Vector3 newTangent = (Vector3)targetSpline.EvaluateTangent(FindTAtDistance(targetSpline.Spline, distanceAlong, 200));
        oldTangent.Normalize();
        newTangent.Normalize();

        Quaternion rotOld = Quaternion.LookRotation(oldTangent, Vector3.up);
        Quaternion rotNew = Quaternion.LookRotation(newTangent, Vector3.up);
        trolleyEngine.transform.rotation = Quaternion.Slerp(rotOld, rotNew, easeT);

        // 8. Once complete, keep running on the new spline
        if (t >= 1f)
        {
            isSwitching = false;
            currentTrack = nextTrack;
            // Only the Container is swapped. ElapsedTime is left unchanged, so the trolley
            // continues on the new spline at the same normalized time, not at the same distance.
            trolleyEngine.Container = targetSpline;
        }
    }

    #region HELPERS
    // Approximate arc‐length from t=0→T on a spline
    float DistanceAlong(Spline spline, float T, int steps = 100)
    {
        float dist = 0f;
        Vector3 prev = SplineUtility.EvaluatePosition(spline, 0f);

        for (int i = 1; i <= steps; i++)
        {
            float tt = (float)i / steps * T;
            Vector3 cur = SplineUtility.EvaluatePosition(spline, tt);
            dist += Vector3.Distance(prev, cur);
            prev = cur;
        }

        return dist;
    }

    // Sample a new spline at uniform t,
    // accumulating distance until we exceed worldDist, 
    // then return that position.
    Vector3 ComputeCorresponding(Spline spline, float worldDist, int steps = 200)
    {
        float accum = 0f;
        Vector3 prev = SplineUtility.EvaluatePosition(spline, 0f);

        for (int i = 1; i <= steps; i++)
        {
            float tt = (float)i / steps;
            Vector3 cur = SplineUtility.EvaluatePosition(spline, tt);
            accum += Vector3.Distance(prev, cur);
            if (accum >= worldDist)
                return cur;  // found our new “at same distance” position

            prev = cur;
        }
        // Fallback: return the very end of the spline
        return SplineUtility.EvaluatePosition(spline, 1f);
    }

    /// <summary>
    /// Same walk as ComputeCorresponding, but returns t. Both need equal steps to land on the same
    /// sample.
    /// </summary>
    float FindTAtDistance(Spline spline, float worldDist, int steps = 200)
    {
        float accum = 0f;
        Vector3 prev = SplineUtility.EvaluatePosition(spline, 0f);

        for (int i = 1; i <= steps; i++)
        {
            float tt = (float)i / steps;
            Vector3 cur = SplineUtility.EvaluatePosition(spline, tt);
            accum += Vector3.Distance(prev, cur);
            if (accum >= worldDist)
                return tt;
            prev = cur;
        }
        return 1f;
    }
    #endregion
}
