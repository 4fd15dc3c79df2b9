/*
 * Singleton HUD for progress and for three meters: power, balance and breathing. The Update_
 * methods write values into fill amounts, positions or scales. Each frame, Update runs one small
 * state machine per meter. In Enter, the meter's container slides from its first to its second
 * position along movementCurve, then sets the matching HG_Values_Manager flag and moves to
 * Working. In Exiting it slides back and moves to Ended. Enter and Exiting are set from outside
 * through the public state fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class HG_HUD_Feedback : MonoBehaviour
{
    public static HG_HUD_Feedback instance;

    public ValueState strenghtState;
    public ValueState breathingState;
    public ValueState balanceState;

    [Space(10)]
    [Header("ANIMATIONS")]
    [SerializeField] private AnimationCurve movementCurve;
    [SerializeField] private float movementDuration;

    float powerCounter;
    float breathCounter;
    float balanceCounter;

    [Space(50)][Space(20)][Header("PROGRESS")]
    [SerializeField] private Image progressIndicator;

    [Header("POWER")]
    [SerializeField] private Image powerIndicator;
    [SerializeField] private Image powerWarning;
    [SerializeField] private RectTransform powerContainer;
    [SerializeField] private RectTransform[] powerPositions;

    [Space(20)]
    [Header("BALANCE")]
    [SerializeField] private Image balanceIndicator;
    [SerializeField] private Image balanceWarning;
    [SerializeField] private RectTransform[] balanceBoarders;
    [SerializeField] private RectTransform balanceContainer;
    [SerializeField] private RectTransform[] balancePositions;

    Vector2 balanceIndicatorOgPos;

    [Space(20)]
    [Header("BREATHING")]
    [SerializeField] private Image breathingIndicator;
    [SerializeField] private Image breathingWarning;
    [SerializeField] private RectTransform breathingContainer;
    [SerializeField] private RectTransform[] breathingPositions;

    Vector2 breathingIndicatorOgPos;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Each container starts at its first position, which is where Enter slides from and
        // Exiting slides back to.
        powerContainer.position = powerPositions[0].position;
        breathingContainer.position = breathingPositions[0].position;
        balanceContainer.position = balancePositions[0].position;
    }

    private void Update()
    {
        // The HG_Values_Manager flags are passed by ref, so the state machine can set them true
        // directly once a meter has fully entered.
        MovementStateMachine(ref strenghtState, powerPositions, ref powerContainer, ref powerCounter, ref HG_Values_Manager.instance._doStrenght);
        MovementStateMachine(ref breathingState, breathingPositions, ref breathingContainer, ref breathCounter, ref HG_Values_Manager.instance._doBreath);
        MovementStateMachine(ref balanceState, balancePositions, ref balanceContainer, ref balanceCounter, ref HG_Values_Manager.instance._doBalance);
    }

    public void Update_Progres(float progress)
    {
        progressIndicator.fillAmount = progress;
    }

    public void Update_Power(float power)
    {
        powerIndicator.fillAmount = power;
    }

    public void Update_Balance(float balance)
    {
        // Maps balance from -10..10 onto the line between the two borders: -10 gives the first
        // border, 0 the midpoint and 10 the second, and Vector3.Lerp clamps anything beyond to a
        // border.
        balanceIndicator.rectTransform.position = Vector3.Lerp(balanceBoarders[0].position, balanceBoarders[1].position, (balance + 10) / 20);
    }

    public void Update_Breathing(float breathing)
    {
        // Breathing scales the indicator's height by a tenth, so 10 gives full height and 5 gives
        // half.
        breathingIndicator.rectTransform.localScale = new Vector3(1, breathing * .1f, 1);
    }

    void MovementStateMachine(ref ValueState state, RectTransform[] positions, ref RectTransform meter, ref float counter, ref bool check)
    {
        switch (state)
        {
            case ValueState.Outside:
                break;
            case ValueState.Enter:

                if (MoveAMeter( positions, ref meter, ref counter))
                {
                    check = true;
                    state = ValueState.Working;
                }

                break;
            case ValueState.Working:
                break;
            case ValueState.Exiting:

                if (RemoveAMeter( positions, ref meter, ref counter)) state = ValueState.Ended;

                break;
            case ValueState.Ended:
                break;
        }
    }

    bool MoveAMeter(RectTransform[] positions, ref RectTransform meter, ref float counter)
    {
        // Entry counts this per-meter counter up to movementDuration and exit counts it back down,
        // so an exit starts from wherever the entry reached.
        counter = counter + Time.deltaTime;
        counter = Mathf.Clamp(counter, 0, movementDuration);

        meter.position = Vector3.Lerp(positions[0].position, positions[1].position, movementCurve.Evaluate( counter / movementDuration));

        // Equality works because the clamp returns exactly movementDuration once it is passed;
        // e.g. with a duration of 0.5 the meter arrives after 0.5 seconds of frames.
        return counter == movementDuration;
    }

    bool RemoveAMeter(RectTransform[] positions, ref RectTransform meter, ref float counter)
    {
        counter = counter - Time.deltaTime;
        counter = Mathf.Clamp(counter, 0, movementDuration);

        meter.position = Vector3.Lerp(positions[0].position, positions[1].position, movementCurve.Evaluate(counter / movementDuration));

        // True only once the counter is clamped back to zero, meaning the meter is at its first
        // position again.
        return counter == 0f;
    }

    public void ActivateWarning_Power(bool activate)=> powerWarning.gameObject.SetActive(activate);
    public void ActivateWarning_Breathing(bool activate)=> breathingWarning.gameObject.SetActive(activate);
    public void ActivateWarning_Balance(bool activate) => balanceWarning.gameObject.SetActive(activate);

    public enum ValueState
    {
        Outside,
        Enter,
        Working,
        Exiting,
        Ended,
    }

}
