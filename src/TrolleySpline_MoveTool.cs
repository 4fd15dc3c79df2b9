/*
 * Editor context-menu helpers for nudging track geometry. One shifts every knot of the container's
 * first spline 3.5 units toward each knot's local left. The other shifts each listed transform
 * along its own right axis by extra.
 */
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Splines;

public class TrolleySpline_MoveTool : MonoBehaviour
{
    [SerializeField]
    SplineContainer container;
    [Space(20)]
    [SerializeField]
    Transform[] mesheses;
    [SerializeField]
    float extra;
    [ContextMenu("FIX")]
    void Fix()
    {
        var spline = container.Splines[0]; // Existing spline

        for (int i = 0; i < spline.Count; i++)
        {
            var knot = spline[i];
            // The knot rotation turns the right axis into the knot's right; negating it points
            // left.
            Vector3 offset = -((Quaternion)knot.Rotation * Vector3.right) * 3.5f;
            knot.Position += (float3)offset;
            // BezierKnot is a struct, so the edited copy must be written back for the spline to
            // change.
            spline[i] = knot;
        }
    }

    [ContextMenu("FIXALSO")]
    void FixSecond()
    {
        for (int i = 0; i < mesheses.Length; i++)
        {
            // A negative extra moves the transforms left; each menu use adds another offset on top
            // of the last.
            mesheses[i].position += mesheses[i].right * extra;
        }
    }
}
