/*
 * Marks whether a segment is in use for the rail pool and restores its contents when reused: Start
 * gathers the reset component from each listed object, and ResetRail calls ResetElement on each
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public class TPS_RailSegment : MonoBehaviour
{
    [HideInInspector]
    public bool railIsBusy;
    [SerializeField]
    GameObject[] stuffToReset;

    List<TPS_I_ObjectResets> allResets = new List<TPS_I_ObjectResets>();
    private void Start()
    {
        foreach (GameObject g in stuffToReset)
        {
            TPS_I_ObjectResets reset = g.GetComponent<TPS_I_ObjectResets>();
            // Listed objects without the reset component are skipped, so ResetRail ignores them.
            if (reset == null)
            {
                continue;
            }
            allResets.Add(reset);
        }

    }

    /// <summary>
    /// If this runs before Start, the list is still empty and nothing resets.
    /// </summary>
    public void ResetRail()
    {
        foreach (TPS_I_ObjectResets reset in allResets)
        {
            reset.ResetElement();
        }
    }
}
