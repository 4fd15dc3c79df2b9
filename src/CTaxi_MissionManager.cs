/*
 * Holds the level's missions and coordinates their passengers. Missions register through
 * SubscribeMissionToList, and one second after Start the list is copied into the array used for
 * lookups. Mission_SetNewMission starts a mission by ID, extends the stage clock, shows its
 * description, sends its passenger to the taxi and puts every other passenger in Waiting.
 * Mission_StopCurrentMission pays out on a win, hides the HUD, shuts down the targets and releases
 * all passengers. CTaxi_StageManager reads isOnMission and writes lastMissionWon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CTaxi_MissionManager : MonoBehaviour
{
    // --------- 

    public static CTaxi_MissionManager instance;
    /// <summary>
    /// Replaced by the registered list one second after Start; before that, lookups use whatever
    /// array was assigned in the inspector.
    /// </summary>
    [SerializeField] CTaxi_MissionContainer[] all_Missions;
    CTaxi_MissionContainer currentMission;
    public bool isOnMission;
    public bool lastMissionWon;


    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The delay leaves time for missions to register during their own startup before the list
        // becomes the array; any mission registered after that is not seen.
        Invoke("TurnListToArray", 1);
    }

    // --------- Setup

    List<CTaxi_MissionContainer> missionSaver = new List<CTaxi_MissionContainer>();
    public void SubscribeMissionToList(CTaxi_MissionContainer mission)
    {
        missionSaver.Add(mission);
    }
    void TurnListToArray()
    {
        all_Missions = missionSaver.ToArray();
    }

    // --------- Setup New Mission

    public bool Mission_SetNewMission(string missionID)
    {
        // Get mession with same id
        CTaxi_MissionContainer mission = System.Array.Find(all_Missions, missions => missions.missionID == missionID);

        // Return false to show something wrong
        if (mission == null) return false;

        // Get mission
        currentMission = mission;

        // Show that is on mission
        isOnMission = true;

        // Add Mission time
        CTaxi_StageManager.instance.AddMoreStageTime(currentMission.mission_Time);

        // Show HUD
        CTaxi_HUD.instance.HUD_ShowDilemmaMission(currentMission.mission_Description);

        // Make character go to car
        for (int i = 0; i < all_Missions.Length; i++)
        {
            CTaxi_MissionContainer missionTemp = all_Missions[i];
            if (missionTemp.missionID == missionID)
            {                           // This one will be choosen
                // The taxi's entry pair nearest this passenger supplies the walk target (Item1)
                // and the seat (Item2).
                missionTemp.mission_passenger.Set_State_GoToCar(CTaxi_StageManager.instance.GetCar_ClosestPoint(missionTemp.mission_passenger.transform.position));
            }
            else
            {                           // These will step back
                missionTemp.mission_passenger.SetState_Waiting();
            }
        }
        // Targets are switched on only for the chosen mission; DeactivateBody shuts them down when
        // the mission stops.
        foreach (var missTarg in currentMission.mission_Targets)
        {
            missTarg.gameObject.SetActive(true);
        }
        return true;
    }
    public void Mission_StopCurrentMission((Transform, Transform) positions)
    {
        // Does nothing when no mission is running.
        if (currentMission == null) return;

        // Give money if won
        if (lastMissionWon) CTaxi_StageManager.instance.AddMoney(currentMission.mission_Payment);


        // hide HUD
        CTaxi_HUD.instance.HUD_HideDilemma();

        // Ragdoll Targets
        foreach (var item in currentMission.mission_Targets)
        {
            item.DeactivateBody();
        }


        // Make characters move
        for (int i = 0; i < all_Missions.Length; i++)
        {
            CTaxi_MissionContainer missionTemp = all_Missions[i];
            // Passengers are matched by container reference here, whereas mission start matches
            // them by ID.
            if (missionTemp == currentMission)
            {                           // This one is moving
                missionTemp.mission_passenger.SetStateExitCar(lastMissionWon, positions);
            }
            else
            {                           // These will call again
                missionTemp.mission_passenger.SetState_Calling();
            }
        }

        // Empty the datas
        currentMission = null;
        isOnMission = false;
    }

    public Transform[] Give_TargetPositions()
    {
        // Valid only while a mission is current; otherwise currentMission is null.
        return currentMission.mission_Objective;
    }
}
