/*
 * A waiting spot at a station, recording whether it is taken and by whom.
 */
using UnityEngine;

public class ANR_StationPositions : MonoBehaviour
{
    public bool occupied;
    public ANR_Passenger passenger;
}
