/*
 * Drives the emotion meters and the countdown clock of the phone stage. While Normal, each frame
 * moves three TimeKiller_EmotionFeedbackContainer meters according to the tuit the explorer
 * reports as focused, and redraws the remaining time. The first meter to reach 100 calls SetError,
 * which stops the stage systems, plays a failure sound and reports the loss two seconds later.
 * While Error, only the failed meter keeps pulsing in scale; Idle, the starting state, does
 * nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TimeKiller_EmotionManager : MonoBehaviour
{
    private ShowStates states;
    /// <summary>
    /// Curve time advances 2.5 per second, so one pulse of the failed meter lasts 0.4 s.
    /// </summary>
    private float elapsedSpeed = 2.5f;
    private RectTransform emotionThatFailed;

    [SerializeField] private TextMeshProUGUI timeRemaining;

    [Space(15)][Header("Add Tiene que ser +vo y Sus -vo")]
    [SerializeField] private Vector2 funsAddAndSusSpeed;
    [SerializeField] private Vector2 emosAddAndSusSpeed;

    [Space(15)]
    [SerializeField] private AnimationCurve emotionErrorCurve;
    /// <summary>
    /// Needs at least three entries: index 0 is used as the fun meter, and 1 and 2 are driven by
    /// the tuit's emotion.
    /// </summary>
    [SerializeField] private TimeKiller_EmotionFeedbackContainer[] emotionsFeedback;

    //Stuff For Update
    private TimeKiller_Phone_TUIT currentTuit;
    private float elapsed;

    //Stuff For Clock Sound
    private int previusSecond;
    /// <summary>
    /// Hold the seconds shown by the last two FormatTime calls, so the tick sound plays once per
    /// changed second.
    /// </summary>
    private int currentSecond;

    public void StartEmotionManager()
    {
        states = ShowStates.Normal;
    }
    public void StopEmotionManager()
    {
        states = ShowStates.Idle;
    }

    private void Start()
    {
        timeRemaining.text = FormatTime(TimeKiller_StageFlowControl.instance.stageDurationTime);
    }

    private void Update()
    {
        switch (states) {

            case ShowStates.Normal:
                EmotionUpdate();
                ClockUpdate();
                break;

            case ShowStates.Error:
                ErrorUpdate();
                break;
        }
    }

    #region Update Emotion Manager
    private void EmotionUpdate()
    {
        //BORED EMO
        if (currentTuit == null) {

            // With no focused tuit, meter 0 moves at speed y. At y = 20 and 50 frames per second,
            // that is 0.4 per frame.
            if (emotionsFeedback[0].UpdateAndCheckIfItFilled(funsAddAndSusSpeed.y * Time.deltaTime)) {

                SetError(emotionsFeedback[0]);
            }

            return;
        }

        //FUN EMO
        if (currentTuit.IsTuitBeingRead()) {

            // The tuit receives this frame's y step and reports whether it is still fun; true
            // selects speed x, false selects y.
            float testSpeed = currentTuit.SetAndGetIfStillFunOnTuit(funsAddAndSusSpeed.y * Time.deltaTime) ? funsAddAndSusSpeed.x : funsAddAndSusSpeed.y;
            if (emotionsFeedback[0].UpdateAndCheckIfItFilled(testSpeed * Time.deltaTime)) {

                SetError(emotionsFeedback[0]);
            }
        }
        else {
            if (emotionsFeedback[0].UpdateAndCheckIfItFilled(funsAddAndSusSpeed.y * Time.deltaTime)) {

                SetError(emotionsFeedback[0]);
            }
        }

        //OPTIONAL EMO
        switch (currentTuit.emotion) {

            // Anxiety moves meter 1 at y and meter 2 at x. Shame swaps these, and JustFun moves
            // both at x.
            case TimeKiller_TuitEmotions.Anxiety:

                if (emotionsFeedback[1].UpdateAndCheckIfItFilled(emosAddAndSusSpeed.y * Time.deltaTime)) {

                    SetError(emotionsFeedback[1]);
                }
                if (emotionsFeedback[2].UpdateAndCheckIfItFilled(emosAddAndSusSpeed.x * Time.deltaTime)) {

                    SetError(emotionsFeedback[2]);
                }
                break;

            case TimeKiller_TuitEmotions.Shame:

                if (emotionsFeedback[1].UpdateAndCheckIfItFilled(emosAddAndSusSpeed.x * Time.deltaTime)) {

                    SetError(emotionsFeedback[1]);
                }
                if (emotionsFeedback[2].UpdateAndCheckIfItFilled(emosAddAndSusSpeed.y * Time.deltaTime)) {

                    SetError(emotionsFeedback[2]);
                }
                break;

            case TimeKiller_TuitEmotions.JustFun:

                if (emotionsFeedback[1].UpdateAndCheckIfItFilled(emosAddAndSusSpeed.x * Time.deltaTime)) {

                    SetError(emotionsFeedback[1]);
                }
                if (emotionsFeedback[2].UpdateAndCheckIfItFilled(emosAddAndSusSpeed.x * Time.deltaTime)) {

                    SetError(emotionsFeedback[2]);
                }
                break;
        }
    }
    private void ErrorUpdate()
    {
        //ERROR ANIMATION/PUNISH
        elapsed += Time.deltaTime * elapsedSpeed;
        // Wrapping to 0 replays the curve from its start, so the scale keeps looping while the
        // state stays Error.
        if (elapsed >= 1) {

            elapsed = 0;
        }
        float an = emotionErrorCurve.Evaluate(elapsed);
        emotionThatFailed.localScale = Vector3.one * an;
    }
    
    private void ClockUpdate()
    {
        timeRemaining.text = FormatTime(TimeKiller_StageFlowControl.instance.stageDurationTime);
    }
    #endregion

    private void SetError(TimeKiller_EmotionFeedbackContainer containerThatFailed)
    {
        // Only the first meter to fill counts, even when two fill in the same frame.
        if (states == ShowStates.Error) { return; }

        emotionThatFailed = containerThatFailed.allTheThing;

        //FEEDBACK & Give order To Stop game
        TimeKiller_StageFlowControl.instance.StopStageSystems();
        TimeKiller_StageFlowControl.instance.feedbacks.soundPlayer.Play("Failed");
        // Invoke runs on scaled time, so the loss is reported after 2 s of game time.
        Invoke(nameof(GiveOrderToStopStage), 2);

        states = ShowStates.Error;
    }

    private void GiveOrderToStopStage()
    {
        TimeKiller_StageFlowControl.instance.WINLOSE_SetStageAsLost();
    }

    #region Setters
    public void SetCurrentTuit(TimeKiller_Phone_TUIT currentTuit)
    {
        //Early Exit
        if (currentTuit == this.currentTuit) {

            return;
        }
        if (currentTuit != null) {
            // The newly focused tuit, not the one being left, has its counter reset. Null is
            // stored as is and means no tuit.
            currentTuit.ResetCounter();
        }
        
        this.currentTuit = currentTuit;
    }
    #endregion

    private string FormatTime(float timeInSeconds)
    {
        previusSecond = currentSecond;

        int minutes = Mathf.FloorToInt(timeInSeconds / 60F);
        int seconds = Mathf.FloorToInt(timeInSeconds % 60F);

        currentSecond = seconds;
        // Sound plays only when the shown second differs from the previous call: every second from
        // 0:10 down in the final minute, otherwise on multiples of 10. Example: 70.0 s shows 1:10
        // and ticks, while 75.4 s shows 1:15 and stays silent.
        if (currentSecond != previusSecond) {
         
            if (seconds <= 10 && minutes == 0) {

                TimeKiller_StageFlowControl.instance.feedbacks.soundPlayer.Play("OneSec");
            }
            else {

                if (currentSecond % 10 == 0 || currentSecond == 0) {

                    TimeKiller_StageFlowControl.instance.feedbacks.soundPlayer.Play("OneSec");
                }
            }
        }

        return string.Format("{0}:{1:00}", minutes, seconds);
    }

    private enum ShowStates
    {
        Idle, Normal, Error
    }
    public enum TimeKiller_TuitEmotions
    {
        JustFun, Anxiety, Shame
    }
}
[System.Serializable]
class TimeKiller_EmotionFeedbackContainer
{
    public RectTransform allTheThing;
    public float value;
    public Image progress;

    /// <summary>
    /// Adds addSus, clamps value to 0..100 and shows value / 100 in the progress image. Example:
    /// 99.5 plus 1 clamps to 100, fills the image and returns true, as every later call does until
    /// value drops.
    /// </summary>
    public bool UpdateAndCheckIfItFilled(float addSus)
    {
        value += addSus;
        value = Mathf.Clamp(value, 0, 100);
            
        float fillAmount = value / 100;
        progress.fillAmount = fillAmount;

        return value >= 100;
    }
}
