/*
 * Holds one shell-game station: its state, camera rig, dealer and the rails the trolley can take.
 * The stage manager drives the state and calls these helpers to start dealing, toggle the shells
 * and pick the rail matching the player's choice.
 */
using UnityEngine;
using UnityEngine.Splines;

public class CatInTheShell_ShellGameContainer : MonoBehaviour
{
    /// <summary>
    /// Written by the stage manager as the trolley arrives, the deal ends, the player chooses and
    /// the trolley leaves.
    /// </summary>
    public enum ContainerStates
    {
        Inactive, WaitForTrainToReachStart, WaitForGame, WaitForPlayerToChoose, WaitForTrainToGo
    }

    [SerializeField] public ContainerStates state;

    [Space(20f)]
    [SerializeField] public GameObject cameraSystem;

    [SerializeField] public CatInTheShell_ShellDealer dealer;

    [Space(10f)]
    [SerializeField] public SplineContainer railStart;

    /// <summary>
    /// Ordered left to right, indexed by the chosen shell's ID, so its length must cover every
    /// shell ID.
    /// </summary>
    [SerializeField] public SplineContainer[] rails_LeftToRight;


    public void Set_StartDealer()
    {
        dealer.StartDealing();
    }

    /// <summary>
    /// Applies the same on/off value to every shell of the dealer.
    /// </summary>
    public void TurnOnOffCupsSelectors(bool onOff)
    {
        foreach (var c in dealer.shells)
        {
            c.TurnOnOffInteractions(onOff);
        }        
    }

    /// <summary>
    /// Only sets selectionAlreadyMade on every shell; it does not switch interactions off.
    /// </summary>
    public void TurnOnOffCupsInteractivity()
    {
        foreach (var c in dealer.shells)
        {
            c.selectionAlreadyMade = true;
        }
    }

    public SplineContainer GetPlayerChoosenRail(int shellID)
    {
        // shellID selects the rail directly; an ID outside the array throws.
        return rails_LeftToRight[shellID];
    }
}
