/*
 * Represents one stop. On start it spreads its passengers over random, distinct spots. Its trigger
 * tells the stage manager it is the current station, and its box collider's bounds decide whether
 * the trolley is inside.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ANR_Stations : MonoBehaviour
{
    public ANR_Manager.StationsNames station;
    [SerializeField] private BoxCollider col;
    public ANR_StationPositions[] positions;
    public ANR_Passenger[] passengers;

    /// <summary>
    /// Every spot is cleared first, so only this placement marks occupancy.
    /// </summary>
    void Start()
    {
        foreach (ANR_StationPositions g in positions)
        {
            g.passenger = null;
            g.occupied = false;
        }
        // With more passengers than spots, only the first positions.Length passengers are placed,
        // because the index array is that short.
        int[] i = GetUniqueRandomArray(passengers.Length, positions.Length);
        for (int s = 0; s < i.Length; s++)
        {
            passengers[s].transform.position = positions[i[s]].transform.position;
            passengers[s].transform.rotation = positions[i[s]].transform.rotation;
            positions[i[s]].passenger = passengers[s];
            positions[i[s]].occupied = true;
        }
    }

    public bool TrolleyOnStation(Transform trolley)
    {
        // Uses the collider's world-axis bounding box and the trolley's pivot point, not the
        // trolley's own shape.
        return col.bounds.Contains(trolley.position);
    }

    /// <summary>
    /// Claims the first free spot for the passenger and returns its pose. If all are taken, it
    /// returns identity and the origin and claims nothing.
    /// </summary>
    public (Quaternion, Vector3) GetAvailableSpace(ANR_Passenger passenger)
    {
        foreach (ANR_StationPositions i in positions)
        {
            if (i.occupied)
            {
                continue;
            }
            i.passenger = passenger;
            i.occupied = true;
            return (i.transform.rotation, i.transform.position);
        }
        return (Quaternion.identity, Vector3.zero);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Trolley"))
        {
            ANR_Manager.instance.SetCurrentStationAsSelf(this);
        }
    }

    /// <summary>
    /// Same placement as Start, runnable from the editor's context menu.
    /// </summary>
    [ContextMenu("Setup Humans")]
    private void Setup()
    {
        foreach (ANR_StationPositions g in positions)
        {
            g.passenger = null;
            g.occupied = false;
        }
        int[] i = GetUniqueRandomArray(passengers.Length, positions.Length);
        for (int s = 0; s < i.Length; s++)
        {
            passengers[s].transform.position = positions[i[s]].transform.position;
            passengers[s].transform.rotation = positions[i[s]].transform.rotation;
            positions[i[s]].passenger = passengers[s];
            positions[i[s]].occupied = true;
        }
    }

    /// <summary>
    /// Shuffles 0..range-1 and keeps the first length entries, never repeating. For length 3 and
    /// range 5, a result could be [4, 0, 2].
    /// </summary>
    private int[] GetUniqueRandomArray(int length, int range)
    {
        // Create a list of all possible indices from 0 to range-1
        List<int> indices = Enumerable.Range(0, range).ToList();

        // Shuffle the list using Fisher-Yates algorithm
        for (int i = indices.Count - 1; i > 0; i--)
        {
            // Random.Range with ints excludes the max, so j falls in 0..i.
            int j = Random.Range(0, i + 1);
            int temp = indices[i];
            indices[i] = indices[j];
            indices[j] = temp;
        }

        // Return only the first 'length' indices
        return indices.Take(length).ToArray();
    }
}
