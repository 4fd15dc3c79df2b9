/*
 * Holds a node's piece type and a set of inspector flags named after piece kinds, plus a
 * connection query that other scripts can call.
 */
using UnityEngine;
using UnityEngine.Splines;

public class TrackBuilder_TrackNode : MonoBehaviour
{
    public TrackBuilder_PlaceableTrack.PieceType pieceType;

    [Space(20)]
    [SerializeField] private bool withCurveA_1;
    [SerializeField] private bool withCurveA_2;

    [SerializeField] private bool withCurveB_1;
    [SerializeField] private bool withCurveB_2;

    [SerializeField] private bool withCurveC_1;
    [SerializeField] private bool withCurveC_2;

    [SerializeField] private bool withCurveD_1;
    [SerializeField] private bool withCurveD_2;

    [SerializeField] private bool withStraightA_1;
    [SerializeField] private bool withStraightA_2;

    [SerializeField] private bool withStraightB_1;
    [SerializeField] private bool withStraightB_2;

    [SerializeField] private bool withCrossPiece_1;
    [SerializeField] private bool withCrossPiece_2;
    [SerializeField] private bool withCrossPiece_3;
    [SerializeField] private bool withCrossPiece_4;

    int detectionID = 32768;
    float detectionRadius = 0.5f;

    /// <summary>
    /// Returns true regardless of the flags, so every node reports that it can connect.
    /// </summary>
    public bool GetIfCanConnect()
    {
        return true;
    }
}
