/*
 * Runs the trolley stage's stop cycle as a per-frame state machine that advances only while the
 * level is in play. Driving continues until a station trigger marks a station current and
 * CheckIfTrolleyIsInActiveStation finds the trolley inside it. Movement is then blocked, and the
 * cycle runs through wait, disembark, wait, board and wait before unlocking trolley and lever for
 * the next drive. Disembarking and boarding are small sub-machines that move one passenger per
 * step with pauses between. Each drop-off lowers a counter, and the stage is won when it reaches
 * zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class ANR_Manager : MonoBehaviour
{
    public static ANR_Manager instance;

    [Header("Trolley")]
    public StageStates stateState;
    [Space(15)]
    [Header("Trolley")]
    [SerializeField] private Transform trolleyPos;
    [SerializeField] private ANR_LeverController lever;
    [SerializeField] private ANR_TrolleyMoventAndFeedback trolley;
    [Space(15)]
    [Header("Stations")]
    [SerializeField] private ANR_Stations[] stations;
    /// <summary>
    /// Set by a station trigger and cleared after boarding; while it is null,
    /// CheckIfTrolleyIsInActiveStation does nothing.
    /// </summary>
    [SerializeField] private ANR_Stations currentStation;
    [Space(15)]
    [Header("People")]
    [SerializeField] private List<ANR_Passenger> passengersInTrolley = new List<ANR_Passenger>();
    private List<ANR_Passenger> passengersToDisembark = new List<ANR_Passenger>();
    private List<ANR_Passenger> passengersToBoard = new List<ANR_Passenger>();
    /// <summary>
    /// Countdown for the waits between stages, consumed by Timer.
    /// </summary>
    private float counter;

    [Space(20)]
    [Header("WIN LOSE")]
    [SerializeField] private ANR_Passenger[] allPassengers;
    /// <summary>
    /// Passengers not yet delivered; it starts at allPassengers.Length and drops by one per
    /// drop-off.
    /// </summary>
    private int humans;
    private bool won;


    /// <summary>
    /// Seconds spent in WaitToDisembark, WaitToBoard and WaitToContinue respectively.
    /// </summary>
    private float waitBetweenDriveAndDisembark = 2f;
    private float waitBetweenDisembarkAndBoarding = 2f;
    private float waitUntilResume = 2.5f;
    public enum StageStates { WaitForStage, Drive, WaitToDisembark, Disembarking, WaitToBoard, Boarding, WaitToContinue, WON }
    /// <summary>
    /// Shared by both sub-machines. CheckIfAny decides whether to play the opening sound, Process
    /// handles one passenger, and Wait pauses for processTime before looping or finishing. End is
    /// where disembarking stops after a win.
    /// </summary>
    private enum EnterExitStates { CheckIfAny, Process, Wait, End}

    private EnterExitStates disembarkState;
    
    /// <summary>
    /// Pause after each passenger, and also once when nobody moves.
    /// </summary>
    private float processTime = 1.25f;
    private float processCounter;

    private EnterExitStates boardingState;

    /// <summary>
    /// Order matters: the enum value indexes the station lines in the feedback controller.
    /// </summary>
    public enum StationsNames { RandAlley, Kierkegaards, TaylorMillsMill, HeideggerSt, HypatiaSchl, ArendtBlv }
    #region BASICSHIT
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        humans = allPassengers.Length;
    }

    private void Update()
    {
        // Nothing advances, timers included, unless the level flow reports InGame.
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            return;
        }
        switch (stateState)
        {
            default:
                break;
            case StageStates.WaitForStage:
                stateState = StageStates.Drive;
                break;
            case StageStates.WaitToDisembark:
                if (!Timer()) { return; }
                stateState = StageStates.Disembarking;
                break;
            case StageStates.Disembarking:
                // DisembarkState returns true only when its sub-machine has finished; until then
                // this case runs again on the next frame.
                if (!DisembarkState()) { return; }
                if (won)
                {
                    stateState = StageStates.WON;
                    break;
                }
                // The boarding list is built after drop-offs, so the 18-passenger limit counts the
                // seats just vacated.
                PrepareBoarding();
                counter = waitBetweenDisembarkAndBoarding;
                stateState = StageStates.WaitToBoard;
                break;
            case StageStates.WaitToBoard:
                if (!Timer()) { return; }
                stateState = StageStates.Boarding;
                break;
            case StageStates.Boarding:
                if (!BoardingState())
                {
                    return;
                }
                if (won)
                {
                    stateState = StageStates.WON;
                    break;
                }
                ANR_DiegeticFeedbackController.instance.PlaySound("Close");
                ANR_DiegeticFeedbackController.instance.SetActionDialogue(ANR_DiegeticFeedbackController.TrolleyDisplayMessages.BoardinReady);
                // With the station cleared, CheckIfTrolleyIsInActiveStation ignores this stop
                // until a station trigger sets one again.
                currentStation = null;
                counter = waitUntilResume;
                stateState = StageStates.WaitToContinue;
                break;
            case StageStates.WaitToContinue:
                if (!Timer()) { return; }
                trolley.UnlockMovement();
                lever.UnlockMovement();
                stateState = StageStates.Drive;
                break;
            case StageStates.Drive:
                //a lever will send the signal that will make him continue onward
                break;
        }

    }
    #endregion

    /// <summary>
    /// Queues each aboard passenger whose destination matches this station, skips ones already
    /// queued, and restarts the disembark sub-machine; currentStation must be set.
    /// </summary>
    private void PrepareDisembark()
    {
        foreach (ANR_Passenger a in passengersInTrolley)
        {
            if (a.whereHeWannaGo != currentStation.station)
            {
                continue;
            }
            if (passengersToDisembark.Contains(a))
            {
                continue;
            }
            passengersToDisembark.Add(a);
        }
        disembarkState = EnterExitStates.CheckIfAny;
    }

    private bool DisembarkState()
    {
        switch (disembarkState)
        {
            case EnterExitStates.CheckIfAny:
                // With nobody to drop off, the machine still waits processTime before reporting
                // done.
                if (passengersToDisembark.Count == 0)
                {
                    processCounter = processTime;
                    disembarkState = EnterExitStates.Wait;
                    return false;
                }
                else
                {
                    ANR_DiegeticFeedbackController.instance.PlaySound("Exit");
                    disembarkState = EnterExitStates.Process;
                }
                return false;
            case EnterExitStates.Process:
                // Passengers leave in queue order. The seat is cleared before sit becomes -1,
                // which ClearSeat would ignore.
                ANR_Passenger thisPassenger = passengersToDisembark[0];
                ANR_DiegeticFeedbackController.instance.ClearSeat(thisPassenger.sit);
                thisPassenger.sit = -1;
                passengersInTrolley.Remove(thisPassenger);
                passengersToDisembark.RemoveAt(0);
                // humans falls only here, so a win can only be detected in this sub-machine.
                humans--;
                ANR_DiegeticFeedbackController.instance.PlaySound("Out");
                processCounter = processTime;
                disembarkState = EnterExitStates.Wait;
                return false;
            case EnterExitStates.Wait:
                processCounter -= Time.deltaTime;
                if (processCounter > 0f)
                {
                    return false;
                }
                // With three passengers in all, the win is found in the Wait after the third
                // drop-off; Congrats is shown and the stage finish is scheduled.
                if (WINNING())
                {
                    ANR_DiegeticFeedbackController.instance.SetActionDialogue(ANR_DiegeticFeedbackController.TrolleyDisplayMessages.Congrats);

                    WinCodes();

                    won = true;
                    disembarkState = EnterExitStates.End;
                    return true;
                }
                else if (passengersToDisembark.Count == 0)
                {
                    return true;
                }
                else
                {
                    disembarkState = EnterExitStates.Process;
                }

                return false;
            default: return false;
        }
    }

    /// <summary>
    /// Picks waiting passengers from the current station's spots and marks them aboard at once,
    /// freeing their spots. It stops adding once 18 are aboard, counting those added in this pass.
    /// </summary>
    private void PrepareBoarding()
    {
        passengersToBoard.Clear();
        boardingState = EnterExitStates.CheckIfAny;
        foreach (ANR_StationPositions a in currentStation.positions)
        {
            if (passengersInTrolley.Count >= 18)
            {
                return;
            }
            if (!a.occupied) //space free
            {
                continue;
            }
            if (a.passenger == null)
            {
                continue;
            }
            // Passengers whose destination is this station stay on the platform.
            if (a.passenger.whereHeWannaGo == currentStation.station) //same place
            {
                Debug.Log("ITS THE SAME PLACE");
                continue;
            }
            if (passengersInTrolley.Contains(a.passenger))
            {
                continue;
            }
            if (passengersToBoard.Contains(a.passenger)) //i know him
            {
                continue;
            }
            passengersToBoard.Add(a.passenger);
            passengersInTrolley.Add(a.passenger);
            a.occupied = false;
            a.passenger = null;

        }
    }
    private bool BoardingState()
    {
        switch (boardingState)
        {
            case EnterExitStates.CheckIfAny:
                if (passengersToBoard.Count == 0)
                {
                    processCounter = processTime;
                    boardingState = EnterExitStates.Wait;
                    return false;
                }
                else
                {
                    ANR_DiegeticFeedbackController.instance.PlaySound("Enter");
                    boardingState = EnterExitStates.Process;
                }
                return false;
            case EnterExitStates.Process:
                // The seat index is stored on the passenger so disembarking clears the same icon,
                // and the world model is hidden while aboard.
                passengersToBoard[0].sit = ANR_DiegeticFeedbackController.instance.AssignSeat();
                passengersToBoard[0].mesh.SetActive(false);
                passengersToBoard.RemoveAt(0);
                ANR_DiegeticFeedbackController.instance.PlaySound("In");
                processCounter = processTime;
                boardingState = EnterExitStates.Wait;
                return false;
            case EnterExitStates.Wait:
                processCounter -= Time.deltaTime;
                if (processCounter > 0f)
                {
                    return false;
                }
                if (passengersToBoard.Count == 0)
                {
                    return true;
                }
                else
                {
                    boardingState = EnterExitStates.Process;
                }
                return false;
            default: return false;
        }
    }
    #region automatic
    /// <summary>
    /// Returns true once counter drops below zero; for example, a 2 s wait at 60 fps finishes on
    /// about the 121st frame.
    /// </summary>
    private bool Timer()
    {
        counter -= Time.deltaTime;
        return (counter < 0f);
    }

    public void SetCurrentStationAsSelf(ANR_Stations self)
    {
        currentStation = self;
    }

    /// <summary>
    /// Requires currentStation to be set by a station trigger and the trolley's position to be
    /// inside that station's box. It then blocks movement and starts the stop cycle at
    /// WaitToDisembark.
    /// </summary>
    public void CheckIfTrolleyIsInActiveStation()
    {
        if (currentStation == null)
        {
            return;
        }
        if (!currentStation.TrolleyOnStation(trolleyPos))
        {
            return;
        }
        trolley.BlockMovement();
        lever.BlockMovement();

        PrepareDisembark();
        ANR_DiegeticFeedbackController.instance.PlaySound("Open");
        ANR_DiegeticFeedbackController.instance.SetActionDialogue(ANR_DiegeticFeedbackController.TrolleyDisplayMessages.Boarding);
        counter = waitBetweenDriveAndDisembark;
        stateState = StageStates.WaitToDisembark;
    }

    private bool CheckIfTrolleyIsOnaStation()
    {
        for (int i = 0; i < stations.Length; i++)
        {
            if (stations[i].TrolleyOnStation(trolleyPos))
            {
                currentStation = stations[i];
                return true;
            }
        }
        return false;
    }
    #endregion

    #region WINLOSE

    [ContextMenu("WINNIG")]
    private void WinCodes()
    {
        // Awards the stage points and asks the level flow to finish and save after 5 seconds; the
        // context menu lets it be run by hand.
        InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(5f);
    }

    /// <summary>
    /// The stage is won once every passenger has been dropped off.
    /// </summary>
    private bool WINNING()
    {
        return humans <= 0;
    }
    #endregion
}
