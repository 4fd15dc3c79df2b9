/*
 * Points a pair of arrows from a camera-mounted anchor toward two targets the car must reach,
 * driven by a state machine in Update. Activate_Arrows stores the targets and their midpoint and
 * shows one arrow, which turns each frame toward the next NavMesh path corner on the way to that
 * midpoint. When the car comes within 50 units of the midpoint, both arrows fly out to hover above
 * their targets. If the car leaves that radius they fly back, and Deactivate_Arrows hides them and
 * resets scale and progress. The shared counter holds the fly-out progress, so a reversal resumes
 * from wherever the arrows are.
 */
using UnityEngine;

public class CTaxi_ArrowManager : MonoBehaviour
{
    public static CTaxi_ArrowManager instance;
    /// <summary>
    /// Idle does nothing in Update; each other value selects one branch of the switch.
    /// </summary>
    private enum ArrowStates
    {
        Idle, PointFromCamera, MoveToTargets, ReturnToCamera
    }

    /// <summary>
    /// Serialized, so it can be seen in the Inspector, but it is only changed by Activate_Arrows,
    /// Deactivate_Arrows and the Update transitions.
    /// </summary>
    [SerializeField] private ArrowStates state;

    [Space(5f)]
    [SerializeField] private Transform onCameraPos;

    [Space(5f)]
    [SerializeField] private GameObject[] arrows;
    /// <summary>
    /// At least two entries are needed: index 0 and 1 are read for the midpoint and the fly-out
    /// positions.
    /// </summary>
    private Transform[] targets;
    /// <summary>
    /// Midpoint of the two targets, used both as the path destination and as the centre of the
    /// 50-unit proximity check.
    /// </summary>
    private Vector3 averageTarget;
    /// <summary>
    /// Rotation captured when a fly-out or return starts; MoveArrowToInWordTarget blends from it
    /// toward pointing straight down.
    /// </summary>
    private Quaternion lastRotationBeforeChange;

    [Space(10f)]
    [SerializeField] private AnimationCurve moveCurve;
    /// <summary>
    /// Evaluated with the eased move value, so scale follows the same easing as position.
    /// </summary>
    [SerializeField] private AnimationCurve scaleCurve;

    /// <summary>
    /// Only the x component is kept, and it is reapplied uniformly on all three axes.
    /// </summary>
    private float ogScale;
    /// <summary>
    /// Fly-out progress from 0 (at the camera anchor) to 1 (above the targets), kept across state
    /// changes so a reversal continues from the current point.
    /// </summary>
    private float counter;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        arrows[0].gameObject.SetActive(false);
        arrows[1].gameObject.SetActive(false);

        // Read after both arrows are hidden but before any scaling, so it holds the authored size.
        ogScale = arrows[0].transform.localScale.x;
    }

    private void Update()
    {
        switch(state)
        {
            case ArrowStates.PointFromCamera:
                // Only arrow 0 is steered here; arrow 1 stays hidden in this state.
                arrows[0].transform.rotation = GetSingleArrowRotation(arrows[0].transform.rotation);
                // Trigger for the fly-out: the car is within 50 units of the midpoint.
                if (CloseToAverage())
                {
                    // Freezes the current heading as the start of the blend so the fly-out begins
                    // from where the arrow already points.
                    lastRotationBeforeChange = arrows[0].transform.rotation;
                    arrows[0].gameObject.SetActive(true);
                    arrows[1].gameObject.SetActive(true);
                    state = ArrowStates.MoveToTargets;
                }
                break;

            case ArrowStates.MoveToTargets:
                // Drives the counter toward 1 each frame; the return value is ignored because
                // reaching the end just holds the arrows in place.
                MoveArrowToInWordTarget(1f);
                // Leaving the radius starts the way back, so driving away from the targets
                // reverses the animation.
                if (!CloseToAverage())
                {
                    arrows[0].gameObject.SetActive(true);
                    arrows[1].gameObject.SetActive(true);
                    // One slerp step toward the path heading, not the arrow's current rotation, so
                    // the return blends toward the guidance direction.
                    lastRotationBeforeChange = GetSingleArrowRotation(arrows[0].transform.rotation);
                    state = ArrowStates.ReturnToCamera;
                }
                break;

            case ArrowStates.ReturnToCamera:
                // Counter runs back toward 0; true once it is exactly 0 and the arrows are back at
                // the anchor.
                bool onTarget = MoveArrowToInWordTarget(0f);
                if (onTarget)
                {
                    arrows[0].gameObject.SetActive(true);
                    // Back at the anchor only the guiding arrow remains visible, as after
                    // Activate_Arrows.
                    arrows[1].gameObject.SetActive(false);
                    state = ArrowStates.PointFromCamera;
                }

                // Checked after the onTarget branch, so re-entering the radius in the same frame
                // overrides the switch back to PointFromCamera and the arrows fly out again from
                // the current counter.
                if (CloseToAverage())
                {
                    lastRotationBeforeChange = arrows[0].transform.rotation;
                    state = ArrowStates.MoveToTargets;
                }

                break;
        }
    }

    //==

    public void Activate_Arrows(Transform[] targets)
    {
        // Expects at least two targets; averageTarget is computed once here and not updated if the
        // targets move later.
        this.targets = targets;
        averageTarget = Vector3.Lerp(targets[0].position, targets[1].position, 0.5f);

        arrows[0].transform.position = onCameraPos.position;
        arrows[1].transform.position = onCameraPos.position;

        // Parenting to the anchor keeps the idle arrow attached to the camera while it points the
        // way.
        arrows[0].transform.parent = onCameraPos;
        arrows[1].transform.parent = onCameraPos;

        arrows[0].gameObject.SetActive(true);
        arrows[1].gameObject.SetActive(false);

        state = ArrowStates.PointFromCamera;
    }

    /// <summary>
    /// Resetting counter to 0 makes the next activation start its fly-out from the anchor.
    /// </summary>
    public void Deactivate_Arrows()
    {
        arrows[0].gameObject.SetActive(false);
        arrows[1].gameObject.SetActive(false);
        arrows[0].transform.localScale = Vector3.one * ogScale;
        arrows[1].transform.localScale = Vector3.one * ogScale;
        counter = 0;
        state = ArrowStates.Idle;
    }

    /// <summary>
    /// Takes the current rotation so that a slerp step can be returned, or the rotation unchanged
    /// when no heading exists.
    /// </summary>
    private Quaternion GetSingleArrowRotation(Quaternion current)
    {
        // Direction from the car to the next path corner; the y is flattened afterwards so the
        // arrow only yaws.
        Vector3 lookTarget = (GetNextPathPointOutsideRadius() - CTaxi_StageManager.instance.GetCar_CarPosition()).normalized;
        lookTarget.y = 0;
        // With the next point on the car there is no heading, so the arrow keeps its own.
        if (lookTarget == Vector3.zero) return current;
        // Slerp factor 5 × deltaTime closes about 5/60 of the remaining angle per frame at 60 fps,
        // giving a smooth, frame-rate-scaled turn.
        return Quaternion.Slerp(current, Quaternion.LookRotation(lookTarget), 5f * Time.deltaTime);
    }

    /// <summary>
    /// Returns a point to aim at, falling back to the car position or the snapped start when no
    /// usable path exists, which leaves the arrow's rotation unchanged.
    /// </summary>
    private Vector3 GetNextPathPointOutsideRadius()
    {
        Vector3 carPos = CTaxi_StageManager.instance.GetCar_CarPosition();
        // Corners closer than 10 units to the car are skipped so the arrow does not flip around on
        // nearby bends.
        float rad = 10f;

        // Snaps the car to the NavMesh within 2 units; off-mesh positions return the car position
        // itself, giving a zero heading.
        if (!UnityEngine.AI.NavMesh.SamplePosition(carPos, out UnityEngine.AI.NavMeshHit startHit, 2f, UnityEngine.AI.NavMesh.AllAreas))
            return carPos;

        Vector3 start = startHit.position;
        UnityEngine.AI.NavMeshPath path = new UnityEngine.AI.NavMeshPath();

        // Path to the midpoint of the targets rather than to either one, so the arrow guides
        // toward the pair.
        if (!UnityEngine.AI.NavMesh.CalculatePath(start, averageTarget, UnityEngine.AI.NavMesh.AllAreas, path))
            return start;

        if (path.corners.Length == 0)
            return start;

        // Starts at 1 because corner 0 is the snapped start point.
        for (int i = 1; i < path.corners.Length; i++)
        {
            Vector3 curr = path.corners[i];

            // Distance is measured from the unsnapped car position, e.g. with the car at (0,0,0)
            // and corners at 4 and 12 units, the 12-unit corner is returned.
            if (Vector3.Distance(carPos, curr) > rad)
                return curr;
        }

        // fallback: if all points are inside radius, return last point
        return path.corners[path.corners.Length - 1];
    }

    /// <summary>
    /// Shared by PointFromCamera, MoveToTargets and ReturnToCamera to decide when the arrows fly
    /// out or come back.
    /// </summary>
    private bool CloseToAverage()
    {
        float target = 50;
        return Vector3.Distance(averageTarget, CTaxi_StageManager.instance.GetCar_CarPosition()) < target;
    }

    /// <summary>
    /// Moves both arrows between the anchor and 8 units above their targets for the eased progress;
    /// returns true only when counter equals the requested end (0 or 1).
    /// </summary>
    private bool MoveArrowToInWordTarget(float targeto)
    {
        // At 0.7 per second a full fly-out or return takes about 1.43 s; MoveTowards lands exactly
        // on targeto, which the equality check below relies on.
        counter = Mathf.MoveTowards(counter, targeto, 0.7f * Time.deltaTime);
        float move = moveCurve.Evaluate(counter);
        // Endpoints are re-read every frame, so the path follows a moving camera anchor or target.
        arrows[0].transform.position = Vector3.Lerp(onCameraPos.position, targets[0].position + Vector3.up * 8f, move);
        arrows[1].transform.position = Vector3.Lerp(onCameraPos.position, targets[1].position + Vector3.up * 8f, move);

        // Blends from the captured heading toward a rotation whose forward axis points straight
        // down.
        arrows[0].transform.rotation = Quaternion.Lerp(lastRotationBeforeChange, Quaternion.LookRotation(Vector3.up * -1f), move);
        arrows[1].transform.rotation = Quaternion.Lerp(lastRotationBeforeChange, Quaternion.LookRotation(Vector3.up * -1f), move);

        // scaleCurve takes the eased value, so at move 0 scale is ogScale × scaleCurve(0).
        arrows[0].transform.localScale = Vector3.one * ogScale * scaleCurve.Evaluate(move);
        arrows[1].transform.localScale = Vector3.one * ogScale * scaleCurve.Evaluate(move);

        // Exact float comparison works because MoveTowards returns targeto itself once within one
        // step.
        if (counter == targeto) return true;
        return false;
    }
}
