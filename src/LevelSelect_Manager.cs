/*
 * Runs the level-select trolley through a state machine stepped in Update; a single instance is
 * published in Awake. Entering first drives the trolley along its starting spline. WaitForPlayer
 * then waits for a stage click. After SetTrainDestiny, the trolley is driven along the chosen rail
 * to the stop, the scene loads and the state goes Idle. Movement maps elapsed time through
 * animation curves onto the SplineAnimate's elapsed time, while another curve scales the trolley's
 * shake and loop volume. timeElapsed and destinyTime are shared by both moves and reset when a
 * destination is set.
 */
using UnityEngine;
using UnityEngine.Splines;

public class LevelSelect_Manager : MonoBehaviour
{
    public static LevelSelect_Manager instance;

    public enum EnterStates
    {
        Entering, WaitForPlayer, GoToStage, GoToSpecificScene, Idle
    }
    /// <summary>
    /// Starts in Entering, so the arrival move runs without any call.
    /// </summary>
    public EnterStates state = EnterStates.Entering;

    [Header("Feedback")]
    [SerializeField] private SplineAnimate trolley;
    [SerializeField] private Trolley_MovementAnimation trolleySway;
    [SerializeField] private float trolleySpeed;

    /// <summary>
    /// Seconds the arrival and destination moves take, whatever the spline length.
    /// </summary>
    private float timeItWillArrive = 1.5f;
    private float timeItWillTakeToStation = 2.5f;

    [SerializeField] private AnimationCurve arriveCurve;
    [SerializeField] private AnimationCurve movementCurve;
    [SerializeField] private AnimationCurve multiplierCurve;

    [Space(10)]
    [SerializeField] private GameObject[] buttons;

    [HideInInspector] public bool levelWasSelected;

    private bool onMovement;
    /// <summary>
    /// Point on the current spline, in SplineAnimate seconds, where the running move ends.
    /// </summary>
    private float destinyTime;
    private string stageToLoad;
    private float lerpValue;
    private float timeElapsed;

    GM_GameDirector.GameState stateToSetForSpecific;



    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        timeElapsed = 0;
        // The arrival move ends at the full duration, the end of the starting spline.
        destinyTime = trolley.Duration;

        trolleySway.AudioFeedback_InSelectLoop();
    }

    private void Update()
    {
        switch (state)
        {
            case EnterStates.Entering:

                if (TrainMovement(arriveCurve, timeItWillArrive))
                {
                    state = EnterStates.WaitForPlayer;
                }

                break;
            case EnterStates.WaitForPlayer:
                break;
            case EnterStates.GoToStage:

                if (TrainMovement(movementCurve, timeItWillTakeToStation))
                {
                    GM_PlayerData.instance.stagesJustUnlocked = -80085;
                    GM_SceneLoader.instance.LoadNewScene(stageToLoad, GM_GameDirector.GameState.Stage);

                    // Idle stops Update from loading the scene again on later frames.
                    state = EnterStates.Idle;
                }

                break;
            case EnterStates.GoToSpecificScene:

                if (TrainMovement(movementCurve, timeItWillTakeToStation))
                {
                    GM_PlayerData.instance.stagesJustUnlocked = -80085;
                    GM_SceneLoader.instance.LoadNewScene(stageToLoad, stateToSetForSpecific);

                    state = EnterStates.Idle;
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Points the trolley at a stage and starts GoToStage; the overload below does the same but
    /// also keeps a game state and starts GoToSpecificScene. Calls outside WaitForPlayer are
    /// ignored, so a second click during a move changes nothing.
    /// </summary>
    public void SetTrainDestiny(SplineContainer rail, Vector3 targetPosition, string stageToLoad)
    {
        if (state != EnterStates.WaitForPlayer) return;

        this.stageToLoad = stageToLoad;

        // The container is swapped before the search, so GetClosestTimeOnSpline samples the new
        // rail.
        trolley.Container = rail;
        timeElapsed = 0;
        destinyTime = GetClosestTimeOnSpline(targetPosition);

        // Active buttons are switched off so they cannot be used while the trolley travels.
        foreach (GameObject _go in buttons)
        {
            if (_go.activeSelf)
            {
                I_MouseInteractuable _mouse = _go.GetComponent<I_MouseInteractuable>();
                if (_mouse != null) _mouse.ActivateDeactivateButton(false);
            }
        }

        state = EnterStates.GoToStage;
    }

    public void SetTrainDestiny(SplineContainer rail, Vector3 targetPosition, string stageToLoad, GM_GameDirector.GameState gameState)
    {
        if (state != EnterStates.WaitForPlayer) return;

        this.stageToLoad = stageToLoad;

        trolley.Container = rail;
        timeElapsed = 0;
        destinyTime = GetClosestTimeOnSpline(targetPosition);

        foreach (GameObject _go in buttons)
        {
            if (_go.activeSelf)
            {
                I_MouseInteractuable _mouse = _go.GetComponent<I_MouseInteractuable>();
                if (_mouse != null) _mouse.ActivateDeactivateButton(false);
            }
        }

        stateToSetForSpecific = gameState;

        state = EnterStates.GoToSpecificScene;
    }

    /// <summary>
    /// Advances one frame of a move and reports whether it finished. The curve input is the
    /// fraction of timeItTakes elapsed, and its clamped output sets how far along 0 to destinyTime
    /// the trolley is. Example: destinyTime 4 at 1.25 s of 2.5 with a linear curve gives 0.5 and
    /// ElapsedTime 2. The move ends only once the clamped output is exactly 1, so each curve must
    /// reach 1.
    /// </summary>
    bool TrainMovement(AnimationCurve curve, float timeItTakes)
    {
        timeElapsed += Time.deltaTime;
        float _normalizedValue = curve.Evaluate(timeElapsed / timeItTakes);
        _normalizedValue = Mathf.Clamp01(_normalizedValue);
        float _finalValue = Mathf.Lerp(0, destinyTime, _normalizedValue);
        trolley.ElapsedTime = _finalValue;

        float _multiplier = multiplierCurve.Evaluate(timeElapsed / timeItTakes);

        trolleySway.ShakeTrolleyWithMultiplier(_multiplier);
        trolleySway.AudioFeedback_UpdateLoopVolume(_multiplier);

        return _normalizedValue == 1;
    }

    /// <summary>
    /// Finds the time along the trolley's spline nearest to targetPosition by sampling from 0 to
    /// Duration in steps of this frame's deltaTime. Each sample is converted to the normalized
    /// position EvaluatePosition takes. It returns seconds, the unit ElapsedTime uses. Strict
    /// comparison keeps the earliest sample on ties. The result is always one of the samples, so
    /// its precision follows the frame time.
    /// </summary>
    private float GetClosestTimeOnSpline(Vector3 targetPosition)
    {
        float closestTime = 0f;
        float minimumDistance = float.PositiveInfinity;

        for (float t = 0f; t <= trolley.Duration; t += Time.deltaTime)
        {
            Vector3 _pos = trolley.Container.EvaluatePosition(t / trolley.Duration);
            float currentDistance = Vector3.Distance(targetPosition, _pos);

            if (currentDistance < minimumDistance)
            {
                minimumDistance = currentDistance;
                closestTime = t;
            }
        }

        return closestTime;
    }

}
