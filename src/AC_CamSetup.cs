using UnityEngine;

/// <summary>
/// How one surveillance camera behaves in a stage (inspector data): its start pose, its field of
/// view, how far it sees (twice the distance to its marker) and the points it moves between.
/// </summary>
[System.Serializable]
public class AC_CamSetup
{
    public AC_Camera.CameraBehavior behaviour;
    public float fov = 60f;
    public Transform start;
    public Transform distanceMarker;
    [Space(10)]
    public Transform end;
    public Transform evaluateStart;
    public Transform evaluateEnd;
}
