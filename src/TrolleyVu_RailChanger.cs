using UnityEngine;
using UnityEngine.Splines;

public class TrolleyVu_RailChanger : MonoBehaviour
{
    private int currentRail = 1;

    [SerializeField]
    private TrolleyVu_MovementAnimation trolley;

    [Space(20)]
    [SerializeField]
    private SplineContainer[] rails;

    private int previusRail;

    /// <summary>
    /// Sets the rail by index with no clamp, so newIndex must be a valid index into rails.
    /// </summary>
    public void SetRailIndex(int newIndex)
    {
        currentRail = newIndex;
        SwitchSpline(rails[currentRail]);
    }

    /// <summary>
    /// Moves the rail by addsus and clamps the result to 0..2, so the rails array needs at least
    /// three entries.
    /// </summary>
    public void ChangeRail(int addsus)
    {
        currentRail += addsus;
        currentRail = currentRail < 0 ? 0 : currentRail > 2 ? 2 : currentRail;
        SwitchSpline(rails[currentRail]);
    }
  
    /// <summary>
    /// Finds the point on the new spline nearest to the trolley and hands that t to the trolley, so
    /// the switch keeps its place on the track.
    /// </summary>
    private void SwitchSpline(SplineContainer newContainer)
    {

        // 1. Get trolley’s world position at current time
        Vector3 worldPos = trolley.transform.position;

        // 2. BUILD the Nearest Position 
        {

       
            float T = trolley.GetLenght();
            float duration = trolley.GetDuration();

            // The scan step is unscaled deltaTime divided by a quarter of the trolley duration.
            // With duration 20 and deltaTime 0.02 the step is 0.02/5 = 0.004, about 250 samples.
            duration *= 0.25f;

            float newT = 0;

            // 3. Find approximate nearest t on target spline
            float minDist = float.PositiveInfinity;

            float step = 0;

            while (step <= 1)
            {
                Vector3 p = newContainer.EvaluatePosition(step);
                float dist = Vector3.Distance(worldPos, p);
                if (dist < minDist) { minDist = dist; newT = step; }
                // A larger deltaTime or a shorter duration makes the step coarser, so the nearest
                // t is less exact. Unscaled time keeps the step going while time is stopped.
                step += Time.unscaledDeltaTime/ duration;
            }

            // 6. Update SplineAnimate state
            trolley.SetNewTrackAdjustDuration(newContainer, newT);
        }
    }

   

}
