/*
 * Builds one continuous master spline for a track step from spline pieces the player places. A
 * piece is accepted only near a permitted spot. It is joined when its first or last knot lies
 * within 0.25 units of the master's last knot; otherwise it waits in a pending list that is
 * retried after every addition. Once the master's end reaches the start of lineEnd, lineEnd is
 * appended, trackIsReady is set, and the stage manager is asked to move the trolley to the jump
 * point. Joined knots are converted from the piece's local space into the master's local space,
 * and the last segment's rotation and tangents are then realigned.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Splines;

public class TrackBuilder_TrackManager : MonoBehaviour
{
    public bool trackIsReady;

    [Space(5)]
    [SerializeField] private bool isLastTrack;

    [Space(50)]
    [SerializeField] public SplineContainer masterTrack;
    [Space(20)]
    [SerializeField] private SplineContainer lineStart;
    [SerializeField] private SplineContainer lineEnd;
    
    [Space(20)]
    [SerializeField] private Transform trolleyJumpPoint;
    
    [Space(20)]
    [SerializeField] Transform[] placesWherePlayerCanPlaceTracks;


    [Space(20)]
    [SerializeField] private List<SplineContainer> containersToBeConnected = new List<SplineContainer>();
    
    void Awake()
    {
        // The master track is the lineStart container itself, so joined knots are appended to
        // lineStart's own spline.
        masterTrack = lineStart;
    }

    void GiveSignalThatTrackIsReady()
    {
        TrackBuilder_StageManager.instance.MoveTrolleyToReadyPosition(trolleyJumpPoint.position);
    }

    public bool TryToAddSpline(SplineContainer newSpline)
    {
        if (CanObjectBePlaceThere(newSpline) == false)
        {
            return false;
        }

        if (!ProcessSpline(newSpline))
        {
            // Unconnected pieces are kept so a later piece can bridge the gap to them.
            containersToBeConnected.Add(newSpline);
        }

        ProcessPendingSplines();
        CheckMasterToLineEndConnection();

        // On the last track, the trolley is signalled after every accepted piece, not only when
        // the track is complete.
        if (isLastTrack == true)
        {
            GiveSignalThatTrackIsReady();
        }

        return true;
    }

    private bool CanObjectBePlaceThere(SplineContainer splineToMeasure)
    {
        // Matches within 0.25 units of any allowed spot; with no spots configured, every piece is
        // rejected.
        for (int i = 0; i < placesWherePlayerCanPlaceTracks.Length; i++)
        {
            if (Vector3.Distance(placesWherePlayerCanPlaceTracks[i].position, splineToMeasure.transform.position) <= 0.25f)
            {
                return true;
            }
        }
        return false;
    }

    private bool ProcessSpline(SplineContainer splineToProcess)
    {
        Spline masterSpline = masterTrack.Spline;
        Spline newSpline = splineToProcess.Spline;

        // Only the master's current end is considered, so pieces can only extend the track
        // forward.
        BezierKnot lastKnot = masterSpline[masterSpline.Count - 1];

        // Only the first and last knots attach; a middle knot matching is passed over.
        foreach (var knot in newSpline)
        {
            if (KnotsAreConnected(lastKnot.Position, knot.Position, masterTrack.transform, splineToProcess.transform))
            {
                // BezierKnot is a struct, so Equals compares values; a knot identical in value to
                // the first knot would be handled as the first.
                if (knot.Equals(newSpline[0]))
                {
                    AddKnotsToMasterTrack(newSpline, true, splineToProcess);
                }

                else if (knot.Equals(newSpline[newSpline.Count - 1]))
                {
                    AddKnotsToMasterTrack(newSpline, false, splineToProcess);
                }

                else
                {
                    continue;
                }

                return true;
            }
        }

        return false;
    }

    private void ProcessPendingSplines()
    {
        // Walks the list backwards. After each successful join, i is set to Count, and the loop's
        // i-- restarts the scan from the new end, because the extended master may now reach pieces
        // that failed earlier. Each success shrinks the list, so the loop ends.
        for (int i = containersToBeConnected.Count - 1; i >= 0; i--)
        {
            if (ProcessSpline(containersToBeConnected[i]))
            {
                containersToBeConnected.RemoveAt(i);
                i = containersToBeConnected.Count; // Restart the loop
            }
        }
    }

    private void CheckMasterToLineEndConnection()
    {
        Spline masterSpline = masterTrack.Spline;
        BezierKnot lastMasterKnot = masterSpline[masterSpline.Count - 1];

        // Only lineEnd's first knot is tested, so the track must arrive at the end line from its
        // start side.
        if (KnotsAreConnected(lastMasterKnot.Position, lineEnd.Spline[0].Position, masterTrack.transform, lineEnd.transform))
        {
            AddKnotsToMasterTrack(lineEnd.Spline, true, lineEnd);
            trackIsReady = true;
            GiveSignalThatTrackIsReady();
        }
    }

    private bool KnotsAreConnected(Vector3 knotA, Vector3 knotB, Transform transformA, Transform transformB)
    {
        // Both knots are compared in world space, since pieces and master have different
        // transforms.
        Vector3 worldKnotA = transformA.TransformPoint(knotA);
        Vector3 worldKnotB = transformB.TransformPoint(knotB);
        return Vector3.Distance(worldKnotA, worldKnotB) <= 0.25f;
    }

    private void AddKnotsToMasterTrack(Spline newSpline, bool fromStart, SplineContainer container)
    {
        // The shared joint knot is skipped so it is not duplicated. For a 4-knot piece joined at
        // its start, indices 1, 2, 3 are added; joined at its end, indices 2, 1, 0 are added,
        // reversing the piece.
        int start = fromStart ? 1 : newSpline.Count - 2;
        int end = fromStart ? newSpline.Count : -1;
        int step = fromStart ? 1 : -1;

        for (int i = start; i != end; i += step)
        {
            AddKnot(newSpline[i], container);
        }

        AdjustLastKnotsRotation();
        AdjustTangents();
    }

    private void AdjustLastKnotsRotation()
    {
        if (masterTrack.Spline.Count < 2)
        {
            return; // Not enough knots to adjust rotation
        }

        int lastIndex = masterTrack.Spline.Count - 1;
        int secondLastIndex = lastIndex - 1;

        BezierKnot lastKnot = masterTrack.Spline[lastIndex];

        // The last knot takes the rotation of the knot before it.
        lastKnot.Rotation = masterTrack.Spline[secondLastIndex].Rotation;

        masterTrack.Spline[lastIndex] = lastKnot;
    }

    private void AdjustTangents()
    {
        // Sets the Out tangent mode of every knot except the last; the last segment is then shaped
        // by hand.
        for (int i = 0; i < masterTrack.Spline.Count - 1; i++)
        {
            masterTrack.Spline.SetTangentMode(i, TangentMode.Linear, BezierTangent.Out);
        }

        if (masterTrack.Spline.Count > 1)
        {
            int lastIndex = masterTrack.Spline.Count - 1;
            int secondLastIndex = lastIndex - 1;

            BezierKnot lastKnot = masterTrack.Spline[lastIndex];
            BezierKnot secondLastKnot = masterTrack.Spline[secondLastIndex];

            Vector3 directionVector = ((Vector3)lastKnot.Position - (Vector3)secondLastKnot.Position).normalized;
            // Keeps the second-last knot's outgoing tangent length but points it along the
            // straight chord to the last knot, with an equal and opposite incoming tangent on the
            // last knot.
            Vector3 tangentOut = directionVector * ((Vector3)secondLastKnot.TangentOut).magnitude;
            Vector3 tangentIn = -tangentOut;

            secondLastKnot.TangentOut = tangentOut;
            lastKnot.TangentIn = tangentIn;

            masterTrack.Spline[lastIndex] = lastKnot;
            masterTrack.Spline[secondLastIndex] = secondLastKnot;
        }
    }

    private void AddKnot(BezierKnot knot, SplineContainer container)
    {
        Vector3 worldPosition = container.transform.TransformPoint(knot.Position);
        // TransformDirection ignores scale, so tangent lengths are carried over unscaled between
        // the two spaces.
        Vector3 worldTangentIn = container.transform.TransformDirection(knot.TangentIn);
        Vector3 worldTangentOut = container.transform.TransformDirection(knot.TangentOut);
        Quaternion worldRotation = container.transform.rotation * knot.Rotation;

        Vector3 localPosition = masterTrack.transform.InverseTransformPoint(worldPosition);
        Vector3 localTangentIn = masterTrack.transform.InverseTransformDirection(worldTangentIn);
        Vector3 localTangentOut = masterTrack.transform.InverseTransformDirection(worldTangentOut);
        Quaternion localRotation = Quaternion.Inverse(masterTrack.transform.rotation) * worldRotation;

        BezierKnot newKnot = new BezierKnot(localPosition, localTangentIn, localTangentOut, localRotation);
        masterTrack.Spline.Add(newKnot);
    }
}
