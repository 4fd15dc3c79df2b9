using UnityEngine;
using UnityEngine.Splines;

public class TrolleyVu_TrolleyRotationer : MonoBehaviour
{
    [Header("CurrentSpline")]
    [SerializeField]
    private SplineContainer targetSpline;

    [Space(20)]
    [Header("Rotation")]
    [SerializeField]
    private float maxRotationSpeed = 180f; // degrees/sec

    [SerializeField]
    private float alignmentDistanceThreshold = 0.05f; // meters

    [SerializeField]
    private float alignmentAngleThreshold = 0.5f; // degrees

    [SerializeField]
    private int splineSamples = 100;

    [Space(20)]
    [Header("Reference")]
    [SerializeField]
    private Transform objectToRotate;

    [SerializeField]
    private Transform referencePoint;

    void Update()
    {
        // The component does nothing until all three references are set.
        if (targetSpline == null || referencePoint == null || objectToRotate == null)
            return;

        // === STEP 1: Find closest point on spline to reference ===
        Vector3 refPos = referencePoint.position;
        float closestDist = float.MaxValue;
        Vector3 closestPoint = Vector3.zero;

        // Brute-force nearest sample, splineSamples+1 evaluations every frame. At the default 100,
        // a point lies within 1/100 of t of the true nearest.
        for (int i = 0; i <= splineSamples; i++)
        {
            float t = (float)i / splineSamples;
            Vector3 splinePoint = targetSpline.EvaluatePosition(t);
            float dist = Vector3.Distance(refPos, splinePoint);

            if (dist < closestDist)
            {
                closestDist = dist;
                closestPoint = splinePoint;
            }
        }

        Debug.DrawLine(refPos,closestPoint,Color.red);
        // === STEP 2: Compute direction from closest spline point to object ===
        Vector3 targetToMyDirection = objectToRotate.position - closestPoint;
        // Both vectors are flattened so the angle is measured as yaw around the up axis only.
        targetToMyDirection.y = 0f;

        // === STEP 3: Flatten forward of this object ===
        Vector3 forwardFlat = objectToRotate.forward;
        forwardFlat.y = 0f;

        // === STEP 4: Compute angle difference ===
        float angleDiff = Vector3.SignedAngle(forwardFlat, targetToMyDirection, Vector3.up);

        // === STEP 5: Align only if not close enough ===
        if (closestDist > alignmentDistanceThreshold || Mathf.Abs(angleDiff) > alignmentAngleThreshold)
        {
            // Scale speed based on how far off we are (smooth start)
            float t = Mathf.Clamp01(Mathf.Abs(angleDiff) / 90f);
            float speedMultiplier = maxRotationSpeed * t;

            // Rotate toward target
            Quaternion targetRotation = Quaternion.LookRotation(targetToMyDirection.normalized, Vector3.up);
            objectToRotate.rotation = Quaternion.RotateTowards(
                objectToRotate.rotation,
                targetRotation,
                speedMultiplier * Time.deltaTime
            );
        }
    }

}
