/*
 * Recycles a pool of rail segments into an endless track with two segments live at once: the one
 * under the player and the one ahead. Each frame it waits for the current segment's z to drop to
 * the threshold. It then disables and frees that segment, promotes the visible one, and picks a
 * free segment from a difficulty pool chosen by stage progress. The new segment is reset, marked
 * busy and placed ahead. This code never moves segments; it only reacts to their z. After
 * maxRailStages swaps it places the final rail and stops swapping.
 */
using System.Collections.Generic;
using UnityEngine;

public class TPS_RailManagment : MonoBehaviour
{
    [Header("====== Rails State =====")]
    [Space(5)]
    [SerializeField]
    RailState currentDificulty;
    [SerializeField]
    int railStage;
    [SerializeField]
    int maxRailStages = 50;
    [SerializeField]
    TPS_RailSegment rail_Current_OnRail;
    [SerializeField]
    TPS_RailSegment rail_Current_Visible;
    [Header("====== Rails Storage =====")]
    [Space(5)]
    [SerializeField]
    TPS_RailSegment[] segments_Easy;
    [SerializeField]
    TPS_RailSegment[] segments_Medium;
    [SerializeField]
    TPS_RailSegment[] segments_Hard;
    [Space(15)]
    [Header("===== End Stage Rail ====")]
    [Space(5)]
    [SerializeField]
    TPS_RailSegment finalRail;

    private void Start()
    {
        railStage = 1;
        // Both starting segments are marked busy so GetNewRail cannot hand them out again while
        // they are on screen.
        rail_Current_OnRail.railIsBusy = true;
        rail_Current_Visible.railIsBusy = true;
    }
    //**
    //**
    //** Update
    //** ======================================
    float changeRailTHold = -60;
    /// <summary>
    /// Distance along +z from the current segment to the next one, e.g. current at z = -60 puts the
    /// new segment at z = 40.
    /// </summary>
    float newAddedRailAddedPosition = 100;
    private void Update()
    {
        if (TPS_GlobalController.instance.state == TPS_GlobalController.TPS_GameStates.OnLoad)
        {
            return;
        }
        // Once the final rail has been queued, railStage exceeds the maximum and no further swaps
        // happen.
        if(railStage > maxRailStages)
        {
            return;
        }
        // A swap happens only when the current segment's z is at or below changeRailTHold.
        if(rail_Current_OnRail.transform.position.z > changeRailTHold )
        {
            return;
        }
        //---- move to next

        railStage++;
        rail_Current_OnRail.railIsBusy = false;
        rail_Current_OnRail.gameObject.SetActive(false);
        rail_Current_OnRail = rail_Current_Visible;
        // The stage is already incremented here, so with maxRailStages 50 the 50th swap (railStage
        // 51) queues the final rail instead of a pooled one.
        if (railStage > maxRailStages)
        {
            rail_Current_Visible = finalRail;
        }
        else
        {
            rail_Current_Visible = GetNewRail();
        }

        rail_Current_Visible.gameObject.SetActive(true);
        // Reset comes before placing and marking busy, so a reused segment starts with its
        // contents restored.
        rail_Current_Visible.ResetRail();
        rail_Current_Visible.railIsBusy = true;
        rail_Current_Visible.transform.position = rail_Current_OnRail.transform.position
            + (Vector3.forward * newAddedRailAddedPosition);
    }
    //**
    //**
    //** RailChooser
    //** ====================================
    TPS_RailSegment[] GetRailFromDificulty()
    {
        // Stages past the ceiling of 70% of the maximum use the hard pool, stages past the ceiling
        // of 30% use medium, and the rest use easy; the pool choice also records currentDificulty.
        if (railStage > Mathf.CeilToInt(maxRailStages * 0.7f))
        {
            currentDificulty = RailState.Hard;
            return segments_Hard;
        }
        if (railStage > Mathf.CeilToInt(maxRailStages * 0.3f))
        {
            currentDificulty = RailState.Medium;
            return segments_Medium;
        }
        else
        {
            currentDificulty = RailState.Easy;
            return segments_Easy;
        }
    }
    TPS_RailSegment GetNewRail()
    {
        TPS_RailSegment[] segments = GetRailFromDificulty();
        switch (currentDificulty)
        {
            case RailState.Easy:
                segments = segments_Easy;
                break;
            case RailState.Medium:
                segments = segments_Medium;
                break;
            case RailState.Hard:
                segments = segments_Hard;
                break;

            default:
                break;
        }
        // Only segments not marked busy are candidates, which excludes the two live segments.
        List<TPS_RailSegment> free_Rails = new List<TPS_RailSegment>();
        foreach (TPS_RailSegment seg in segments)
        {
            if (!seg.railIsBusy)
            {
                free_Rails.Add(seg); continue;
            }
        }

        // The chosen pool needs at least one free segment; the int overload of Random.Range
        // excludes its upper bound, so any free index can come out.
        return free_Rails[Random.Range(0, free_Rails.Count)];
    }
    enum RailState
    {
        Easy, Medium, Hard, Ending
    }
}
