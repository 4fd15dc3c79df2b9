/*
 * Pops the phone up and down and starts or stops its game. StartPhoneSystems shows the phone and
 * begins PopUp. Once fully grown, it builds the tuits and starts the emotion manager and the
 * explorer. A win stops both and pops the phone down after 2.5 s. A loss needs two calls: the
 * first only stops the explorer, and the second pops the phone down.
 */
using UnityEngine;

public class TimeKiller_PhoneStarter : MonoBehaviour
{
    [SerializeField] private TimeKiller_EmotionManager emoManager;
    [SerializeField] private TimeKiller_PhoneExplorer phoneExplorer;
    [SerializeField] private TimeKiller_TuitsData tuits_Data;

    [Space(20)]
    [SerializeField] private CellphoneStates state;
    [SerializeField] private RectTransform cellPhone;
    [SerializeField] private float popUpSpeed = 1.5f;
    [SerializeField] private AnimationCurve popUpCurve;

    private float waitForPopDown = 2.5f;
    private float elapsedTIme;
    private float ogScale;

    private void Start()
    {
        // Only x is kept, and Poppper scales all three axes by it, so the phone always grows
        // uniformly.
        ogScale = cellPhone.localScale.x;
        cellPhone.localScale = Vector3.zero;
        cellPhone.gameObject.SetActive(false);
    }

    private void Update()
    {
        StateMachiner();
    }
    public void StartPhoneSystems()
    {
        cellPhone.gameObject.SetActive(true);
        TimeKiller_StageFlowControl.instance.feedbacks.soundPlayer.Play("Jingle");
        state = CellphoneStates.PopUp;
    }
    public void StopPhoneWin()
    {
        phoneExplorer.gameRunning = false;
        emoManager.StopEmotionManager();

        state = CellphoneStates.WaitThenPopDown;
    }
    public void StopPhoneLose_FirstStop()
    {
        phoneExplorer.gameRunning = false;

        // Idle halts the state machine, leaving the phone at its current size until
        // StopPhoneLose_SecondStop.
        state = CellphoneStates.Idle;
    }
    public void StopPhoneLose_SecondStop()
    {
        state = CellphoneStates.PopDown;
    }

    private void StateMachiner()
    {
        switch (state) {

            case CellphoneStates.PopUp:
                if(Poppper(1)) {

                    //Build Tuit Content
                    tuits_Data.BuildAllTuits();

                    //Start Emo System
                    emoManager.StartEmotionManager();
                    phoneExplorer.gameRunning = true;

                    state = CellphoneStates.TurnedOn;
                }
                break;

            case CellphoneStates.WaitThenPopDown:
                // Counts the 2.5 s down on scaled time.
                waitForPopDown -= Time.deltaTime;
                if (waitForPopDown > 0) {
                    return;
                }
                state = CellphoneStates.PopDown;
                break;

            case CellphoneStates.PopDown:
                if (Poppper(-1)) {
                    state = CellphoneStates.Idle;
                }
                break;
        }
    }
    /// <summary>
    /// Moves the curve time up for 1 or down for -1, clamped to 0..1. Done once the time reaches
    /// the end it moves to: 1 going up, 0 going down.
    /// </summary>
    private bool Poppper(float multipler)
    {
        elapsedTIme += popUpSpeed * multipler * Time.deltaTime;
        elapsedTIme = Mathf.Clamp01(elapsedTIme);
        float a = popUpCurve.Evaluate(elapsedTIme);
        // Scale follows the curve: with ogScale 2 and a curve value of 0.5, the phone is 1 unit on
        // each axis.
        cellPhone.localScale = Vector3.one * (ogScale * a);

        return elapsedTIme == Mathf.Clamp01(multipler);
    }

    private enum CellphoneStates
    {
        Idle, PopUp, TurnedOn, WaitThenPopDown, PopDown
    }
}
