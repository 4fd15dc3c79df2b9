/*
 * Runs a stage as a series of track steps, each with its own track manager, camera rig and piece
 * allowance. Start loads step 0's piece counts into the builder. Once the level flow controller
 * reports InGame, the first Update activates step 0 and moves the state to OnGame. Placed pieces
 * are forwarded to the current step's track manager. When the trolley reaches the end of a track,
 * TrainReachEndOfTrack either advances to the next step or runs a timed lose sequence.
 * MoveTrolleyToReadyPosition jumps the trolley's spline animation forward to a given point.
 */
using System;
using UnityEngine;
using UnityEngine.Splines;

public class TrackBuilder_StageManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can only read it from their own Start or later; if
    /// several instances exist, the last one to wake wins.
    /// </summary>
    public static TrackBuilder_StageManager instance;

    [Header("STATES")]
    public StagePermission currentPermission;
    public StageStates currentStates;
    
    [Header("TROLLEY")]
    [Space(30)]
    [SerializeField] private SplineAnimate trolleySlineAnimate;
    [SerializeField] private Trolley_MovementAnimation trolleyEngine;
    [SerializeField] private TrackBuilder_TrolleyCollitioner trolleyDerailer;
    
    [Header("BUILDER")]
    [Space(20)]
    [SerializeField] private TrackBuilder_TrackPiecesBuilderAndContainer trackBuilder;
    
    [Header("TROLLEY")]
    [Space(30)]
    [SerializeField] private TrackBuilder_StageManager_TrackSteps currentTrackStep;
    [SerializeField] private TrackBuilder_StageManager_TrackSteps[] trackSteps;

    /// <summary>
    /// Position in trackSteps; starts at 0 and is only advanced by TrainReachEndOfTrack.
    /// </summary>
    int index;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        currentTrackStep = trackSteps[index];

        // The order matters: SetStageStageValues assigns values[i] to the builder's allPieces[i],
        // so the builder's piece array must list the same seven kinds in this order.
        int[] list = new int[]
        {
            currentTrackStep.curve_A,
            currentTrackStep.curve_B,
            currentTrackStep.curve_C,
            currentTrackStep.curve_D,
            currentTrackStep.straight_A,
            currentTrackStep.straight_B,
            currentTrackStep.straight_X
        };

        trackBuilder.SetStageStageValues(list);
    }

    void Update()
    {
        if (InGameMasters_LevelFlowController.instance == null)
        {
            return;
        }

        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            return;
        }

        switch (currentStates)
        {
            case StageStates.WaitGameStart:
                // Runs once, with index still 0; the index-1 guard inside then skips disabling a
                // previous camera.
                ChangeToNextStageStep();
                currentStates = StageStates.OnGame;
                break;

            case StageStates.OnGame:

                break;

            case StageStates.GameEnded:

                break;
        }
    }

    public bool TryAddTrackPieceToCurrentTrack(SplineContainer spline)
    {
        // False means the piece was not near any allowed placement spot for this step; see
        // TryToAddSpline.
        return currentTrackStep.trackManager.TryToAddSpline(spline);
    }

    public void TrainReachEndOfTrack()
    {
        // trackIsReady is only set once the step's master track has joined its end line.
        if (currentTrackStep.trackManager.trackIsReady == true)
        {
            index++;

            // Past the last step, index stays beyond the array, currentTrackStep remains the last
            // step, and no step change happens.
            if (index > trackSteps.Length - 1)
            {
                return;
            }
            ChangeToNextStageStep();
        }
        else
        {
            FinishStageLose();
        }
    }

    void ChangeToNextStageStep()
    {
        currentTrackStep = trackSteps[index];
        // The new camera is enabled before the previous one is disabled, so there is no frame
        // without an active step camera.
        currentTrackStep.cameraSystem.SetActive(true);
        trolleyEngine.SetNewTrack(currentTrackStep.trackManager.masterTrack);

        int[] list = new int[]
        {
            currentTrackStep.curve_A,
            currentTrackStep.curve_B,
            currentTrackStep.curve_C,
            currentTrackStep.curve_D,
            currentTrackStep.straight_A,
            currentTrackStep.straight_B,
            currentTrackStep.straight_X
        };

        trackBuilder.SetStageStageValues(list);

        // On step 0 there is no previous step whose camera needs turning off.
        if ((index - 1) < 0)
        {
            return;
        }

        trackSteps[index - 1].cameraSystem.SetActive(false);
    }

    void FinishStageWin()
    {
        currentStates = StageStates.GameEnded;
    }

    void FinishStageLose()
    {
        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
        currentStates = StageStates.GameEnded;
        trolleyDerailer.MakeTrolleyDerail();
        // Invoke looks the methods up by name, so renaming PlayLoseSound or GoBackToStageSelect
        // silently breaks these calls. The sound plays after 3 s and the stage is left after 5 s.
        Invoke("PlayLoseSound", 3f);
        Invoke("GoBackToStageSelect", 5f);
    }

    void GoBackToStageSelect()
    {
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
    }

    void PlayLoseSound()
    {
        Sound_SoundPlayer.instance.Play("Lose");
    }

    public enum StagePermission
    {
        CantPlace,
        CanPlace
    }

    public enum StageStates
    {
        WaitGameStart,
        OnGame,
        GameEnded
    }

    public void MoveTrolleyToReadyPosition(Vector3 targetWorldPosition)
    {
        // Only ever moves the trolley forward along z; if it is already past the target, it is
        // left where it is.
        if (trolleySlineAnimate.gameObject.transform.position.z > targetWorldPosition.z)
        {
            return;
        }
        float closestTime = 0f;
        float closestDistance = Mathf.Infinity;

        // Samples the spline in steps of the current frame's deltaTime, normalising t by Duration.
        // For example, with Duration 10 and deltaTime 0.02, about 501 points are tested. The
        // closest point's time becomes ElapsedTime, so precision depends on frame rate.
        for (float t = 0; t <= trolleySlineAnimate.Duration; t += Time.deltaTime)
        {
            Vector3 pointOnSpline = trolleySlineAnimate.Container.EvaluatePosition(t / trolleySlineAnimate.Duration);
            float distance = Vector3.Distance(targetWorldPosition, pointOnSpline);

            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestTime = t;
            }
        }

        trolleySlineAnimate.ElapsedTime = closestTime;
    }
}

/// <summary>
/// Per-step data edited in the inspector. The piece counts are sent to the builder in the order
/// curve A to D, then straight A, B and X.
/// </summary>
[System.Serializable]
public class TrackBuilder_StageManager_TrackSteps
{
    public TrackBuilder_TrackManager trackManager;
    public GameObject cameraSystem;

    [Header("Amount of Pieces")]
    [Space(10)]
    public int curve_A;
    public int curve_B;
    public int curve_C;
    public int curve_D;
    public int straight_A;
    public int straight_B;
    public int straight_X;
}
