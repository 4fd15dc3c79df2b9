using UnityEngine;
using UnityEngine.Splines;

public class Utilities_TrackEnlarger : MonoBehaviour
{
    public void RunSceneSetup()
    {
    }

    /// <summary>
    /// Moves the first knot of a named spline while keeping its tangents and rotation.
    /// </summary>
    private static void UpdateSplineFirstPoint(string objectName, Vector3 position)
    {
        GameObject obj = GameObject.Find(objectName);
        if (obj == null)
        {
            Debug.LogWarning($"GameObject '{objectName}' not found.");
            return;
        }

        Spline spline = obj.GetComponent<SplineContainer>().Spline;

        // Remove first point, then add a new one at the desired position
        BezierKnot newPoint = spline[0];  // Get the current first knot
        newPoint.Position = position;  // Move it to the new position

        // Replace first point
        spline.RemoveAt(0);
        spline.Insert(0, newPoint);
    }
}
