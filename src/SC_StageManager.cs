/*
 * Runs the timed stage. Update is a state machine: it waits for the level flow to reach InGame,
 * starts the countdown, and ticks the clock once CountdownEnded sets InGame. Time running out
 * loses the stage, while SetWinTheGame, called from outside, ends it as won. Both paths hand off
 * to the level flow three seconds later. It also brokers cart groceries and extra time, recording
 * which of the checks have been earned.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SC_StageManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts reach the stage through this field.
    /// </summary>
    public static SC_StageManager instance;

    public enum StageStates
    {
        WaitForLevelStart,
        CountDown,
        InGame,
        GameWon,
        GameFailed
    }
    public StageStates state;
    [Space(15)] [SerializeField] private float timeInSeconds;
    [SerializeField] private TextMeshProUGUI timeShower;
    /// <summary>
    /// Holds one flag per extra-time pickup; all must be true for CheckForGroceries to pass.
    /// </summary>
    [SerializeField] private bool[] checks = new bool[4];
    [Space(15)] [SerializeField] private RectTransform clocko;
    [SerializeField] private AnimationCurve timePopUp;
    [SerializeField] private float popUpDuration = 0.5f;
    [SerializeField] public float extraTimeToGive = 12f;
    float popUpCounter;
    [Space(15)] [SerializeField] SC_ShoppingCart_Controller theCart;
    [SerializeField] SC_ShoppingCart_Groceries groceriesCart;
    [Space(15)] [SerializeField] SC_Countdowner countdown;

    private void Awake()
    {
        instance = this;

        timeShower.text = FormatTime(timeInSeconds);
    }

    private void Update()
    {
        switch (state)
        {
            default:
                return;

            // Leaves this state as soon as the level flow is InGame, so the countdown starts once.
            case StageStates.WaitForLevelStart:
                if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
                { return; }
                countdown.DoCountDown();
                state = StageStates.CountDown;
                return;

            // Only InGame falls through to the timer below; every other state returns first.
            case StageStates.InGame:
                break;

            case StageStates.CountDown:
                return;

            case StageStates.GameWon:
                return;

            case StageStates.GameFailed:
                return;
        }

        // Shows "Moral" when every check was earned and "Time" otherwise. Moving to GameFailed
        // stops the loss from firing again on the next frame.
        if (TimerSystem())
        {
            theCart.TrolleyLose();
            countdown.ShowVictoryOrDefeat(CheckForGroceries() ? "Moral" : "Time");
            Sound_SoundPlayer.instance.Play("Lose");
            InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
            Invoke("FinishStage", 3);

            state = StageStates.GameFailed;
        }
    }
    public bool CartGroceries_CheckIfGivesGroceries()
    {
        return groceriesCart.Groceries_AddGroceries();
    }

    /// <summary>
    /// Adds the cart's load to the total, caps it at maxGroceries and leaves the overflow in the
    /// cart. For example, current 2, cart 3 and max 4 give a total of 5, return 4 and leave 1 in
    /// the cart.
    /// </summary>
    public int CartGroceries_Remove(int currentGroceries, int maxGroceries)
    {
        currentGroceries += groceriesCart.groceriesLevels;
        var remainder = currentGroceries - maxGroceries;
        currentGroceries = currentGroceries > maxGroceries ? maxGroceries : currentGroceries;

        groceriesCart.groceriesLevels = remainder > 0 ? remainder : 0;
        groceriesCart.Groceries_UpdateAmmount();
        return currentGroceries;
    }
    public void GiveExtraTime(int id)
    {
        // id indexes checks, so it must be 0..3 for the default four-slot array.
        checks[id] = true;
        timeInSeconds += extraTimeToGive;
        // Resetting the counter and stopping the running pop restarts the clock pop.
        popUpCounter = 0;
        if (popUpRoutine != null) StopCoroutine(popUpRoutine);
        popUpRoutine = StartCoroutine(PopUpAnimation());
    }
    private Coroutine popUpRoutine;
    IEnumerator PopUpAnimation()
    {
        while (popUpCounter < popUpDuration)
        {
            popUpCounter += Time.deltaTime;

            float val_popUp = timePopUp.Evaluate(popUpCounter / popUpDuration);
            clocko.localScale = Vector3.one * val_popUp;
            yield return null;
        }
        clocko.localScale = Vector3.one;
    }
    private bool TimerSystem() //True is game over
    {
        timeInSeconds -= Time.deltaTime;
        // Clamping to exactly 0 is what lets the equality test below detect the end of time.
        if (timeInSeconds < 0) { timeInSeconds = 0; }
        timeShower.text = FormatTime(timeInSeconds);

        if (timeInSeconds == 0)
        {
            return true;
        }

        return false;
    }

    private string FormatTime(float timeInSeconds)
    {
        // For example, 125.7 seconds gives 2 minutes and 5 seconds, shown as "2:05".
        int minutes = Mathf.FloorToInt(timeInSeconds / 60);
        int seconds = Mathf.FloorToInt(timeInSeconds % 60);
        return string.Format("{0}:{1:00}", minutes, seconds);
    }

    public bool CheckForGroceries()
    {
        for (int i = 0; i < checks.Length; i++)
        {
            if (checks[i] == false)
            {
                return false;
            }
        }

        return true;
    }
    public bool CheckFor_TimeRemaining()
    {
        return timeInSeconds > 0;
    }

    public void SetWinTheGame(Transform destiny)
    {
        countdown.ShowVictoryOrDefeat("Win");
        theCart.TrolleyWon(destiny);
        // FinishStage is invoked by name, so renaming it would silently drop the delayed hand-off.
        Invoke("FinishStage", 3);
        InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
        state = StageStates.GameWon;
    }
    void FinishStage()
    {
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
    }

    public void CountdownEnded()
    {
        state = StageStates.InGame;
    }
}
