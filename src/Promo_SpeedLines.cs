using UnityEngine;

/// <summary>
/// Editor-only helpers run from the component's context menu; nothing here runs on its own at play
/// time.
/// </summary>
public class Promo_SpeedLines : MonoBehaviour
{
    [Header("Aiming")]
    [SerializeField] private Transform target;
    [SerializeField] private Transform[] lines;

    [Header("Orbit")]
    [SerializeField] private Transform referenceObject;
    [SerializeField] private float minDistance = 5f;
    [SerializeField] private float maxDistance = 10f;

    [ContextMenu("AIM")]
    void Aimer()
    {
        // Each line is turned to face away from the target, since the direction is line minus
        // target.
        foreach(Transform line in lines)
        {
            Vector3 direction = line.position - target.position;
            line.rotation = Quaternion.LookRotation(direction);
        }
    }

    [ContextMenu("Orbiter")]
    void Orbiter()
    {
        Vector3 center = referenceObject.position;
        Vector3 normal = referenceObject.forward;

        // Lines are spread evenly: with 4 lines the angles are 0, 90, 180 and 270 degrees.
        for (int i = 0; i < lines.Length; i++)
        {
            // Calculate evenly distributed angle in degrees for plane position
            float circumferenceAngle = (float)i / lines.Length * 360.0f;

            // Random distance within the specified range
            float distance = Random.Range(minDistance, maxDistance);

            // Calculate plane's right vector - perpendicular to the normal
            Vector3 planeRight = Vector3.Cross(normal, Vector3.forward).normalized;
            // The cross product is zero when the normal lies along world forward, so a second axis
            // is used instead.
            if (planeRight.magnitude == 0) // normal is parallel to Vector3.forward
            {
                planeRight = Vector3.Cross(normal, Vector3.up).normalized;
            }

            // Calculate another vector perpendicular to both the normal and right vector
            Vector3 planeUp = Vector3.Cross(planeRight, normal).normalized;

            // Rotate around the normal to distribute the lines
            Quaternion rotation = Quaternion.AngleAxis(circumferenceAngle, normal);

            // Set position: start at center, move along the rotated direction by the random distance
            Vector3 position = center + rotation * (planeRight * distance);

            // Set the line's position
            lines[i].position = position;
        }
    }
}
