/*
 * Tells which way the trolley passes a station gate from two overlap boxes tested every frame
 * against colliders tagged Trolley. Touching A and then B within the time window counts as
 * entering, which shows the station line with an arrival sound. B then A counts as leaving, which
 * shows the welcome line.
 */
using UnityEngine;

public class NR_StationEnterCheck : MonoBehaviour
{
    [SerializeField] private ANR_Manager.StationsNames station;
    [Space(5)]
    [SerializeField] private Transform boxARef;
    [SerializeField] private Transform boxBRef;
    [SerializeField] private LayerMask detectionMask;

    /// <summary>
    /// Seconds allowed between touching the first box and reaching the second.
    /// </summary>
    [SerializeField] private float timeWindow = 2f;

    private enum TriggeredBox { None, A, B }
    private TriggeredBox firstTriggered = TriggeredBox.None;
    private float timer = 0f;

    void Update()
    {
        if (firstTriggered != TriggeredBox.None)
        {
            // The window runs from the first touch; staying in the first box does not refresh it.
            timer -= Time.deltaTime;
            if (timer <= 0f)
            {
                firstTriggered = TriggeredBox.None;
            }
        }

        CheckBox(boxARef, TriggeredBox.A);
        CheckBox(boxBRef, TriggeredBox.B);
    }

    void CheckBox(Transform boxRef, TriggeredBox boxType)
    {
        Vector3 center = boxRef.position;
        // Box size comes from the reference's local scale, matching the gizmo drawn below.
        Vector3 halfExtents = boxRef.localScale * 0.5f;
        Quaternion rotation = boxRef.rotation;

        // Any overlapping collider tagged Trolley counts, and one hit is enough.
        Collider[] hits = Physics.OverlapBox(center, halfExtents, rotation);

        foreach (Collider hit in hits)
        {
            if (hit.CompareTag("Trolley"))
            {
                OnBoxTriggered(boxType);
                return;
            }
        }
    }

    void OnBoxTriggered(TriggeredBox boxType)
    {
        // Example: A seen at time 0 opens a 2 s window. B seen at 1.5 s calls EnteringStation,
        // while B at 2.5 s instead starts a new sequence with B first.
        if (firstTriggered == TriggeredBox.None)
        {
            // First trigger detected
            firstTriggered = boxType;
            timer = timeWindow;
        }
        else if (boxType != firstTriggered && timer > 0f)
        {
            // Opposite trigger detected within time window
            if (firstTriggered == TriggeredBox.A && boxType == TriggeredBox.B)
            {
                EnteringStation();
            }
            else if (firstTriggered == TriggeredBox.B && boxType == TriggeredBox.A)
            {
                ExitingStation();
            }

            // Reset for next detection
            firstTriggered = TriggeredBox.None;
        }
    }
    private void EnteringStation()
    {
        ANR_DiegeticFeedbackController.instance.SetStationDialogue(station);
        ANR_DiegeticFeedbackController.instance.PlaySound("Arrive");
    }
    private void ExitingStation()
    {
        ANR_DiegeticFeedbackController.instance.SetActionDialogue(ANR_DiegeticFeedbackController.TrolleyDisplayMessages.Welcome);
    }

    void OnDrawGizmos()
    {
        if (boxARef != null)
        {
            Gizmos.color = Color.green;
            DrawRotatedGizmoBox(boxARef);
        }

        if (boxBRef != null)
        {
            Gizmos.color = Color.red;
            DrawRotatedGizmoBox(boxBRef);
        }
    }

    void DrawRotatedGizmoBox(Transform boxRef)
    {
        Matrix4x4 oldMatrix = Gizmos.matrix;
        // Unit scale in the matrix means the cube is sized by localScale only once.
        Gizmos.matrix = Matrix4x4.TRS(boxRef.position, boxRef.rotation, Vector3.one);
        Gizmos.DrawWireCube(Vector3.zero, boxRef.localScale);
        // Restoring the matrix keeps later gizmos unaffected.
        Gizmos.matrix = oldMatrix;
    }


}
