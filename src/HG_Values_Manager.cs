/*
 * Simulates three meters the player must keep in range: strength, breathing and balance. Each is
 * updated every frame only while its _do flag is on. Strength drives HG_Manager.trolleyMovement,
 * and each meter reports to HG_HUD_Feedback. A meter reaching its limit ends the stage through
 * HG_Manager.StageWasLost. Player actions only change a meter or its direction, and the per-frame
 * update does the rest. Separate danger state machines switch the HUD warnings on and off as each
 * meter crosses its threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class HG_Values_Manager : MonoBehaviour
{
    public static HG_Values_Manager instance;

    private enum DangerState { Normal, InDanger}

    [Header("VALUES"), Space(10)]
    public bool _doStrenght;
    public float _Strenght;
    private float strenghtTH = 10f;
    [Space(5)]
    public bool _doBreath;
    public float _Breathing;
    private int breathing_multiplier = -1;
    private Vector2 breathingTH = new Vector2(-10f, 10f);
    [Space(5)]
    public bool _doBalance;
    public float _Balance;

    [Space(5)]
    [Space(20), Header("UPDATES"), Space(10), Header("Strenght")]
    [SerializeField] private float strenght_Add;
    [SerializeField] private float strenght_Substract;
    [Space(5), Header("Breathing")]
    [SerializeField] private float breathing_Speed;
    [Space(5), Header("Balance")]
    [SerializeField] private float inputStrength = 15f;
    [SerializeField] private float balance_Add = 5f;
    [SerializeField] private float balance_DecayMultiplier = 3f; // multiplies balance_Add at edge
    private Vector2 balanceTH = new Vector2(-10f, 10f);
    private float minEdgeStrength = 1f; // Strength multiplier at ±10 (0–1)
    private float balanceSpeedFactor = 0.25f;
    private int _inputDirection = 1;
    private int _balancePendingInput;

    private float dangerTH_Power = 2f;
    private float dangerTH_Breathing = 7f;
    private float dangerTH_Balance = 6f;

    private DangerState dangerPower;
    private DangerState dangerBalace;
    private DangerState dangerBreathing;

    private void Awake()
    {
        instance = this;
    }



    private void Start()
    {
        HG_HUD_Feedback.instance.Update_Power(_Strenght / strenghtTH);
        HG_HUD_Feedback.instance.Update_Balance(_Balance);
        HG_HUD_Feedback.instance.Update_Breathing(_Breathing);

        _balancePendingInput = Random.Range(0, 2) == 1 ? -1 : 1;
    }



    private void Update()
    {
        if (_doStrenght)
        {
            // A loss turns every _do flag off through HG_Manager, so the balance and breathing
            // blocks below are skipped in this same frame.
            if (UpdateValue_Strenght())
                SetWinAsLost();

            // Full strength 10 gives trolleyMovement 1; strength 5 gives 0.5, halving travel
            // speed.
            HG_Manager.instance.trolleyMovement = _Strenght / strenghtTH;

            DangerStateMachine_Power();
        }

        if (_doBalance)
        {
            if (UpdateValue_Balance())
                SetWinAsLost();
            DangerStateMachine_Balance();
        }

        if (_doBreath)
        {
            if (Updatevalues_Breathing())
                SetWinAsLost();

            DangerStateMachine_Breathing();
        }

    }



    public void Action_Strenght()
    {
        if (!_doStrenght)
            return;
        
        // Each press adds a fixed strenght_Add, capped at 10, against the steady drain in
        // UpdateValue_Strenght.
        _Strenght += strenght_Add;
        _Strenght = Mathf.Clamp(_Strenght, 0,strenghtTH); ; 
    }

    



    public void Action_Balance(int addSus)
    {
        if (!_doBalance)
            return;

        // The direction persists until the next call, and balance keeps being pushed that way
        // every frame.
        _inputDirection = addSus;
    }



    public void Action_Breathing(int breathingDir)
    {
        if (!_doBreath)
            return;

        // Sets the breathing drift direction, kept until changed; with breathingDir 1 the meter
        // rises by breathing_Speed per second.
        breathing_multiplier = breathingDir;
    }
    


    private bool UpdateValue_Strenght()
    {
        _Strenght -= strenght_Substract * Time.deltaTime;
        _Strenght = Mathf.Clamp(_Strenght, 0, strenghtTH);

        HG_HUD_Feedback.instance.Update_Power(_Strenght/ strenghtTH);

        // The stage is lost when the drain clamps strength to exactly 0.
        return _Strenght == 0;
    }



    public bool UpdateValue_Balance()
    {
        if (!_doBalance)
            return false;

        float maxBalance = Mathf.Max(Mathf.Abs(balanceTH.x), Mathf.Abs(balanceTH.y));
        // Distance from the center as a fraction of the edge: with limits ±10, a balance of -5
        // gives 0.5.
        float normalizedDist = Mathf.Abs(_Balance - 0) / maxBalance; // 0 = center, 1 = edge

        // Decay speed
        float decaySpeed = Mathf.Lerp(balance_Add, balance_Add * balance_DecayMultiplier, normalizedDist) * balanceSpeedFactor;
        // The drift pushes away from the center, and at exactly 0 it pushes positive. Example:
        // balance 5 with the defaults gives Lerp(5, 15, 0.5) × 0.25 = 2.5 per second outward.
        float decayDir = (_Balance >= 0) ? 1f : -1f;
        _Balance += decayDir * decaySpeed * Time.deltaTime;

        // Player input effect
        if (_inputDirection != 0)
        {
            // With minEdgeStrength 1 both Lerp ends are equal, so input pushes a flat 15 × 0.25 =
            // 3.75 per second anywhere on the bar.
            float inputEffect = Mathf.Lerp(inputStrength, inputStrength * minEdgeStrength, normalizedDist) * balanceSpeedFactor;
            _Balance += _inputDirection * inputEffect * Time.deltaTime;
        }

        _Balance = Mathf.Clamp(_Balance, balanceTH.x, balanceTH.y);
        HG_HUD_Feedback.instance.Update_Balance(_Balance);

        // The stage is lost once balance sits on either clamp limit.
        return Mathf.Abs(_Balance) >= maxBalance;
    }







    private bool Updatevalues_Breathing()
    {
        _Breathing += breathing_Speed * breathing_multiplier * Time.deltaTime;

        _Breathing = Mathf.Clamp(_Breathing, breathingTH.x, breathingTH.y);

        HG_HUD_Feedback.instance.Update_Breathing(_Breathing);


        // Both limits are ±10, so comparing with the absolute lower limit catches reaching either
        // end after the clamp.
        return Mathf.Abs(_Breathing) == Mathf.Abs(breathingTH.x);
    }



    /// <summary>
    /// Warnings change only on transitions, so the HUD is called once per crossing. The comparisons
    /// are strict, so a value exactly on the threshold keeps the current state. Power warns below
    /// 2, balance above 6 and breathing above 7, both in absolute value.
    /// </summary>
    private void DangerStateMachine_Power()
    {
        switch (dangerPower)
        {
            case DangerState.Normal:
                if(_Strenght < dangerTH_Power)
                {
                    HG_HUD_Feedback.instance.ActivateWarning_Power(true);
                    dangerPower = DangerState.InDanger;
                }
                break;

            case DangerState.InDanger:
                if (_Strenght > dangerTH_Power)
                {
                    HG_HUD_Feedback.instance.ActivateWarning_Power(false);
                    dangerPower = DangerState.Normal;
                }
                break;
        }
    }



    private void DangerStateMachine_Balance()
    {
        switch (dangerBalace)
        {
            case DangerState.Normal:
                if(Mathf.Abs(_Balance) > dangerTH_Balance)
                {
                    HG_HUD_Feedback.instance.ActivateWarning_Balance(true);
                    dangerBalace = DangerState.InDanger;
                }
                break;

            case DangerState.InDanger:
                if (Mathf.Abs(_Balance) < dangerTH_Balance)
                {
                    HG_HUD_Feedback.instance.ActivateWarning_Balance(false);
                    dangerBalace = DangerState.Normal;
                }
                break;
        }
    }



    private void DangerStateMachine_Breathing()
    {
        switch (dangerBreathing)
        {
            case DangerState.Normal:
                if (Mathf.Abs(_Breathing) > dangerTH_Breathing)
                {
                    HG_HUD_Feedback.instance.ActivateWarning_Breathing(true);
                    dangerBreathing = DangerState.InDanger;
                }
                break;

            case DangerState.InDanger:
                if (Mathf.Abs(_Breathing) < dangerTH_Breathing)
                {
                    HG_HUD_Feedback.instance.ActivateWarning_Breathing(false);
                    dangerBreathing = DangerState.Normal;
                }
                break;
        }
    }



    private void SetWinAsLost()
    {
        HG_Manager.instance.StageWasLost();
    }
}
