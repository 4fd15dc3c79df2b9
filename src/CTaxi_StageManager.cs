/*
 * Runs the taxi stage: the clock, the money, the win count, and the handoffs between taxi, camera,
 * arrows and mission manager around each passenger. Its state moves from LookingPassenger to
 * PassengerEntering, DrivingPassenger, PassengerExiting and back to LookingPassenger. The clock
 * runs only in LookingPassenger and DrivingPassenger, and only while the level flow controller
 * reports InGame. Passenger scripts call in at each step: contact with a calling passenger starts
 * a mission, a seated passenger switches the taxi to driving, a victim hit schedules the end of
 * the mission one second later, and the passenger getting out either counts a win or ends the
 * stage as lost.
 */
using UnityEngine;

public class CTaxi_StageManager : MonoBehaviour
{
    // ----------

    public static CTaxi_StageManager instance;
    /// <summary>
    /// Number of successful deliveries needed to win; currentWins is compared with it after each
    /// win.
    /// </summary>
    [SerializeField, Space(10)] int neededToWin = 10;
    public enum TaxiStageStates { LookingPassenger, PassengerEntering, DrivingPassenger, PassengerExiting, StageFinished }
    public TaxiStageStates state;
    [SerializeField] int currentWins;
    /// <summary>
    /// Counts down during play; each mission started adds its own time.
    /// </summary>
    [Space(10)] public float total_StageTime = 60;
    public float total_money;

    [Space(20)]
    [SerializeField] CTaxi_Controller taxiController;
    [SerializeField] CTaxi_MissionManager missionManager;
    [Space(15)]
    [SerializeField] Sound_SoundPlayer sounds;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        CTaxi_HUD.instance.HUD_ShowPassengers(currentWins, neededToWin);
    }
    private void Update()
    {
        // If the game managers HUD is not there...
        if (InGameMasters_LevelFlowController.instance == null) return;

        // If ingame controls are not on...
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;


        // Reduce in game time
        switch (state)
        {
            // Only the two states in which the player drives use up time; the clock stops while a
            // passenger gets in or out.
            case TaxiStageStates.LookingPassenger:

                total_StageTime -= Time.deltaTime;
                CTaxi_HUD.instance.HUD_ChangeTime(total_StageTime);

                GetIfPlayerLoseGame();
                break;

            case TaxiStageStates.DrivingPassenger:

                total_StageTime -= Time.deltaTime;
                CTaxi_HUD.instance.HUD_ChangeTime(total_StageTime);

                GetIfPlayerLoseGame();
                break;
        }
    }
    public void AddMoreStageTime(float addedTime)
    {
        total_StageTime += addedTime;

        CTaxi_HUD.instance.HUD_ChangeTime(total_StageTime);
    }



    // ------------ Funcitonalities

    public void AddMoney(float moneyToAdd)
    {
        // The HUD gets both the old and the new total.
        float oldAmount = total_money;

        total_money += moneyToAdd;

        CTaxi_HUD.instance.HUD_Addmoney(oldAmount, total_money);

        sounds.Play("Money");
    }

    /// <summary>
    /// If the ID matches no mission, nothing changes and the passenger goes on calling.
    /// </summary>
    public void Passengers_ContactWithCar(string missionID)
    {
        // set passenger position to car
        if (missionManager.Mission_SetNewMission(missionID))
        {
            // The result starts out as a loss until a victim reports success.
            missionManager.lastMissionWon = false;

            // set camera positions to passenger
            taxiController.ChageState(CTaxi_Controller.States.WaitingPassenger);
            Camera_Overdriverer.instance.Camera_GoToNewPlace(taxiController.Give_CameraNewPosition());

            // Set this to waiting
            state = TaxiStageStates.PassengerEntering;
        }
    }

    /// <summary>
    /// The passenger is parented to the taxi's passenger spot, so the seated passenger moves with
    /// the car.
    /// </summary>
    public void Passengers_InsideCar(Transform passenger)
    {
        // setup new parent to passenger
        passenger.parent = taxiController.Give_ParentPlace();

        taxiController.ChageState(CTaxi_Controller.States.Drive);

        // set camera position back to main
        Camera_Overdriverer.instance.Camera_GoToNormal();

        // show arrow pointing at target
        CTaxi_ArrowManager.instance.Activate_Arrows(CTaxi_MissionManager.instance.Give_TargetPositions());

        // Set this to driving
        state = TaxiStageStates.DrivingPassenger;
    }

    /// <summary>
    /// Does nothing once the stage is finished. lastMissionWon is set true only by
    /// Victim_MissionAcomplished, so a passenger who gets out without a victim being hit ends the
    /// stage as lost.
    /// </summary>
    public void Passengers_OutsideCar()
    {
        // Turn off states
        if (state == TaxiStageStates.StageFinished) return;

        // set camera to normal
        Camera_Overdriverer.instance.Camera_GoToNormal();

        // if the to passenger is still outside
        if (missionManager.lastMissionWon)
        {
            // Player won
            if (GetIfPlayerWonTheGame())
            {
                // state is left unchanged on the final win, so it stays PassengerExiting and the
                // clock stays stopped while the level flow controller finishes the stage after 5
                // seconds.
                InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
                InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(5);

                CTaxi_HUD.instance.HUD_ShowWinLose(true);
            }

            // no not yet ->
            else
            {
                // set controller to drive
                taxiController.ChageState(CTaxi_Controller.States.Drive);

                // getting back to default state of not havign passengers
                state = TaxiStageStates.LookingPassenger;
            }
        }
        // player lose
        else
        {
            // On a loss the stage ends at once, with no points awarded here.
            CTaxi_HUD.instance.HUD_ShowWinLose(false);
            Sound_SoundPlayer.instance.Play("Lose");

            InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(5);

            state = TaxiStageStates.StageFinished;
        }
    }

    /// <summary>
    /// The mission is marked won at once, but the handoff waits one second through Invoke;
    /// GetIfPlayerLoseGame cancels that wait and runs the handoff at once if the clock runs out
    /// first.
    /// </summary>
    public void Victim_MissionAcomplished()
    {
        missionManager.lastMissionWon = true;
        Invoke("ProcessMissionEnd", 1);
    }
    /// <summary>
    /// The taxi is set to waiting and the camera moves to its new position before the mission
    /// manager releases the passengers at the taxi's exit points.
    /// </summary>
    private void ProcessMissionEnd()
    {
        taxiController.ChageState(CTaxi_Controller.States.WaitingPassenger);
        Camera_Overdriverer.instance.Camera_GoToNewPlace(taxiController.Give_CameraNewPosition());

        CTaxi_ArrowManager.instance.Deactivate_Arrows();
        missionManager.Mission_StopCurrentMission(taxiController.Give_PassengerExitPositions());

        state = TaxiStageStates.PassengerExiting;
    }

    /// <summary>
    /// Called on every counting frame, but it only acts when the clock reaches zero; the states it
    /// switches to are not counted down by Update.
    /// </summary>
    void GetIfPlayerLoseGame()
    {
        if (total_StageTime > 0) return;
        state = TaxiStageStates.StageFinished;

        // Show Time
        CTaxi_HUD.instance.HUD_ChangeTime(0);

        // With a mission underway, time running out wraps the mission up through ProcessMissionEnd
        // instead of ending the stage at once; the result then depends on lastMissionWon when the
        // passenger gets out.
        if (missionManager.isOnMission)
        {
            // A mission end already waiting after a success runs now, once.
            CancelInvoke("ProcessMissionEnd");
            ProcessMissionEnd();
        }
        else
        {
            // With no mission underway, the stage is lost at once and consolation points are
            // given.
            CTaxi_HUD.instance.HUD_ShowWinLose(false);
            Sound_SoundPlayer.instance.Play("Lose");

            InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
            InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(5);
        }
    }

    /// <summary>
    /// Adds one delivery each time it is called, so it must be called once per won mission; e.g.
    /// with neededToWin 10, the tenth call returns true.
    /// </summary>
    bool GetIfPlayerWonTheGame()
    {
        currentWins++;

        CTaxi_HUD.instance.HUD_ShowPassengers(currentWins, neededToWin);

        if (currentWins >= neededToWin) return true;
        else return false;
    }



    // ------ Return

    public Vector3 GetCar_CarPosition()
    {
        return taxiController.transform.position;
    }

    /// <summary>
    /// Asks the taxi for the pair nearest the given point, which passengers use as (walk target,
    /// seat).
    /// </summary>
    public (Transform, Transform) GetCar_ClosestPoint(Vector3 referenceFrom)
    {
        return taxiController.Give_PassengerPositions(referenceFrom);
    }

    public Transform GetCar_NewCameraPosition()
    {
        return taxiController.Give_CameraNewPosition();
    }
}
