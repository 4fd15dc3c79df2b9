/*
 * Sets up one taxi mission at start: its ID is copied to the waiting passenger and to each target,
 * the targets are hidden, and the mission is registered with the mission manager.
 */
using UnityEngine;

public class CTaxi_MissionContainer : MonoBehaviour
{
    /// <summary>
    /// Hidden in the Inspector; set from other code.
    /// </summary>
    [HideInInspector] public bool missionWon;

    public string missionID;

    [Space(20f)]
    public float mission_Time;
    public float mission_Payment;
    public TextAsset mission_Description;
    public Transform[] mission_Objective;

    public CTaxi_HumanWaiting mission_passenger;
    public CTaxi_HumanVictim[] mission_Targets;

    private void Start()
    {
        // Passenger and targets share this ID so the mission they belong to can be identified.
        mission_passenger.missionID = missionID;
        foreach (var c in mission_Targets)
        {
            c.missionID = missionID;
            // Targets start hidden.
            c.gameObject.SetActive(false);
        }
        // Requires the mission manager's instance to be set before this Start runs.
        CTaxi_MissionManager.instance.SubscribeMissionToList(this);
    }
}
