/*
 * Runs a pooled bonus brain through a state machine in Update. Appear grows and fades it in, and
 * Dance loops a scale and tilt animation while a timer runs down. A press then moves it to ByeBye,
 * or the timer running out moves it to Missed. A press pays ten times the money per second, writes
 * that amount on two labels and restarts every lamp; ByeBye floats and fades the labels, while
 * Missed shrinks and fades the brain out. Both endings deactivate the object and return to Idle,
 * so either Start overload must set it going again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Trolleypoly_BonusBrain : MonoBehaviour, I_TrolleyPoly_Pooleable, I_MouseInteractuable
{
    /// <summary>
    /// Idle has no case in Update; it is the resting state after either ending, until a Start
    /// overload sets Appear.
    /// </summary>
    enum BrainStates { Idle, Appear, Dance, ByeBye, Missed};
    [SerializeField] BrainStates states;

    [Space(20)]
    [SerializeField] Image buttonBrain;
    [SerializeField] Image dancingBrain;
    [SerializeField] TextMeshProUGUI[] amountToGive;

    [Space(10)]
    [SerializeField] AnimationCurve alphaInCurve;
    [SerializeField] AnimationCurve sizeInCurve;
    [SerializeField] AnimationCurve dancingSizeCurve;
    [SerializeField] AnimationCurve dancingRotCurve;

    [SerializeField] AnimationCurve alphaOut;
    [SerializeField] AnimationCurve movementOut;
    [Space(5)]
    float counter;
    /// <summary>
    /// Counts down from byeByeTime during Dance; once it drops below zero the brain is missed.
    /// </summary>
    float byeCounter;
    [SerializeField] float appearTime;
    [SerializeField] float danceTime;
    [SerializeField] float byeByeTime;
    [SerializeField] float waitForBye;

    Vector3 ogPos;
    Vector3 targetPos;
    

    [Space(10)]
    //Lamps
    [SerializeField] GameObject[] lampsGo;
    I_TrolleyPoly_Pooleable[] lamps;
    Vector3[] lampPos;

    /// <summary>
    /// How far the amount labels rise during ByeBye.
    /// </summary>
    float extraPos = 150;

    void I_TrolleyPoly_Pooleable.Start(Vector3 position)
    {
        // Only this overload moves the button; the parameterless one leaves it where it is.
        buttonBrain.rectTransform.anchoredPosition = position;
        // The brain cannot be pressed until Appear finishes and Update turns raycasting back on.
        buttonBrain.raycastTarget = false;
        counter = 0;
        dancingBrain.rectTransform.localScale = Vector3.zero;
        dancingBrain.color = new Color(dancingBrain.color.r, dancingBrain.color.g, dancingBrain.color.b, 0);

        amountToGive[0].rectTransform.localPosition = Vector3.zero;
        Color amountRight = new Color(amountToGive[0].color.r, amountToGive[0].color.g, amountToGive[0].color.b, 0);
        amountToGive[0].color = amountRight;
        amountToGive[1].color = amountRight;

        // The label was just reset to zero, so ogPos is always the origin and targetPos is (0,
        // 150, 0).
        ogPos = amountToGive[0].rectTransform.localPosition;
        targetPos = ogPos + (Vector3.up * extraPos);

        // Each lamp is put back at the spot recorded in Awake, so every burst starts there and not
        // wherever the last run left it.
        for (int i = 0; i < lampsGo.Length; i++)
        {
            lampsGo[i].transform.localPosition = lampPos[i];
        }
        states = BrainStates.Appear;
    }

    /// <summary>
    /// Performs the same reset as the positioned overload but keeps the button's current position.
    /// </summary>
    void I_TrolleyPoly_Pooleable.Start()
    {
        
        buttonBrain.raycastTarget = false;
        counter = 0;
        dancingBrain.rectTransform.localScale = Vector3.zero;
        dancingBrain.color = new Color(dancingBrain.color.r, dancingBrain.color.g, dancingBrain.color.b, 0);

        amountToGive[0].rectTransform.localPosition = Vector3.zero;
        Color amountRight = new Color(amountToGive[0].color.r, amountToGive[0].color.g, amountToGive[0].color.b, 0);
        amountToGive[0].color = amountRight;
        amountToGive[1].color = amountRight;

        ogPos = amountToGive[0].rectTransform.localPosition;
        targetPos = ogPos + (Vector3.up * extraPos);

        for (int i = 0; i < lampsGo.Length; i++)
        {
            lampsGo[i].transform.localPosition = lampPos[i];
        }
        states = BrainStates.Appear;
    }

    /// <summary>
    /// Activates each lamp just long enough to cache its pooled component and starting local
    /// position, then hides it until a press.
    /// </summary>
    private void Awake()
    {
        lamps = new I_TrolleyPoly_Pooleable[lampsGo.Length];
        lampPos = new Vector3[lampsGo.Length];
        for (int i = 0; i < lampsGo.Length; i++)
        {
            lampsGo[i].SetActive(true);
            lamps[i] = lampsGo[i].GetComponent<I_TrolleyPoly_Pooleable>();
            lampPos[i] = lampsGo[i].transform.localPosition;
            lampsGo[i].SetActive(false);
        }
    }

    void Update()
    {
        switch (states)
        {
            case BrainStates.Appear:
                if (Appear())
                {
                    counter = 0;
                    // The brain dances for byeByeTime seconds before it counts as missed; for
                    // example, 3 gives about three seconds to press it.
                    byeCounter = byeByeTime;
                    buttonBrain.raycastTarget = true;
                    states = BrainStates.Dance;
                }
                break;
            case BrainStates.Dance:
                Dancing();
                if (WaitThenMiss())
                {
                    // Missed starts at 1 because Disappear counts counter down rather than up.
                    counter = 1;
                    buttonBrain.raycastTarget = false;
                    states = BrainStates.Missed;
                }
                break;
            case BrainStates.ByeBye:
                if (ByeBye())
                {
                    counter = 0;
                    states = BrainStates.Idle;
                    gameObject.SetActive(false);
                }
                break;
            case BrainStates.Missed:
                if(Disappear())
                {
                    counter = 0;
                    states = BrainStates.Idle;
                    gameObject.SetActive(false);
                }
                break;
        }
    }

    bool Appear()
    {
        counter += Time.deltaTime;
        float evalPos = counter / appearTime;
        evalPos = Mathf.Clamp01(evalPos);
        dancingBrain.rectTransform.localScale = Vector3.one * sizeInCurve.Evaluate(evalPos);
        dancingBrain.color = new Color(dancingBrain.color.r, dancingBrain.color.g, dancingBrain.color.b, alphaInCurve.Evaluate(evalPos));
        if (evalPos >= 1)
        {
            return true;
        }
        return false;
    }

    void Dancing()
    {
        counter += Time.deltaTime;
        // The ratio runs from 0 to 1 over danceTime and restarts when counter resets, so the
        // curves loop.
        float evalPos = counter / danceTime;
        dancingBrain.rectTransform.localScale = Vector3.one * dancingSizeCurve.Evaluate(evalPos);
        // Tilts about the z axis by 5 degrees times the rotation curve value.
        dancingBrain.rectTransform.localEulerAngles = Vector3.forward * 5 * dancingRotCurve.Evaluate(evalPos);
        if (counter >= danceTime)
        {
            counter = 0;
        }
    }

    bool ByeBye()
    {
        counter += Time.deltaTime;
        float evalPos = counter / byeByeTime;
        evalPos = Mathf.Clamp01(evalPos);
        // Only label 0 moves; both labels share the fading colour.
        amountToGive[0].rectTransform.localPosition = Vector3.Lerp(ogPos, targetPos, movementOut.Evaluate(evalPos));
        Color amountRight = new Color(amountToGive[0].color.r, amountToGive[0].color.g, amountToGive[0].color.b, alphaOut.Evaluate(evalPos));
        amountToGive[0].color = amountRight;
        amountToGive[1].color = amountRight;
        if (evalPos >= 1)
        {
            return true;
        }
        return false;
    }

    bool WaitThenMiss()
    {
        byeCounter -= Time.deltaTime;
        // Returns true only once the countdown has gone below zero.
        if(byeCounter >= 0)
        {
            return false;
        }
        return true;
    }

    bool Disappear()
    {
        counter -= Time.deltaTime;
        // Because counter starts at 1, a waitForBye of 0.5 keeps the ratio clamped at 1 for the
        // first half second and then fades over the next half second.
        float evalPos = counter / waitForBye;
        evalPos = Mathf.Clamp01(evalPos);
        dancingBrain.rectTransform.localScale = Vector3.one * sizeInCurve.Evaluate(evalPos);
        dancingBrain.color = new Color(dancingBrain.color.r, dancingBrain.color.g, dancingBrain.color.b, alphaInCurve.Evaluate(evalPos));
        // The ratio reaches 0 only when counter does, which ends the Missed phase.
        if (evalPos <= 0)
        {
            return true;
        }
        return false;
    }

    void I_MouseInteractuable.OnEnter()
    {
      
    }

    void I_MouseInteractuable.OnPress()
    {
        Sound_SoundPlayer.instance.Play("I_Bubble");
        // Turning off raycasting blocks a second press, and the zero alpha hides the dancing brain
        // at once.
        buttonBrain.raycastTarget = false;
        dancingBrain.color = new Color(dancingBrain.color.r, dancingBrain.color.g, dancingBrain.color.b, 0);
        // For example, 4 money per second gives a bonus of 40.
        float amount = Trolleypoly_PlayerData_Manager.instance.playerData.moneyPerSecond * 10;
        string howMuch = Trolleypoly_Feedback.instance.MoneyFormater(amount,true,false) + "+";
        amountToGive[0].text = howMuch;
        amountToGive[1].text = howMuch;
        Trolleypoly_PlayerData_Manager.instance.Add_Currency_SomeAmount(amount);
        for (int i = 0; i < lampsGo.Length; i++)
        {
            lampsGo[i].gameObject.SetActive(true);
            // The parameterless Start lets each lamp begin from the position set for it at the
            // last reset.
            lamps[i].Start();
        }
        // ByeBye counts up from zero.
        counter = 0;
        states = BrainStates.ByeBye;
    }

    void I_MouseInteractuable.OnExit()
    {
        
    }

    void I_MouseInteractuable.StartButton()
    {
        
    }

    void I_MouseInteractuable.ForceAlphaColor(float alpha)
    {
        
    }

    void I_MouseInteractuable.SetAlphaColor(float alpha)
    {
        
    }

    void I_MouseInteractuable.ActivateDeactivateButton(bool activateDeActivate)
    {
        
    }

    float I_MouseInteractuable.GetAlphaColor()
    {
        return 0;
    }
}
