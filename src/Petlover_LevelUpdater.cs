/*
 * Runs a fixed-interval tick that, while the level is InGame and the pet is Idle, OnStats or
 * OnMenu, raises growth and lowers energy, hunger, hygiene and fun by amounts taken from
 * updatePerlevel for the current grow state. Every stat change is clamped to the range held in
 * maxValue. After each tick it refreshes the open stats view, then checks whether the pet has
 * grown and whether it has died. UpdateValue_AddToValue lets other code add to a named stat with
 * the same clamping. Hygiene changes also switch flies on at 3 or below.
 */
using System.Linq;
using UnityEngine;

public class Petlove_LevelUpdater : MonoBehaviour
{
    /// <summary>
    /// Seconds of qualifying game state between two ticks.
    /// </summary>
    [SerializeField] private float tickDuration = 10f;

    [Space(30)]
    [SerializeField] private Petlove_UpdatePerState[] updatePerlevel;

    [Space(5)]
    [SerializeField] private Vector2Int maxValue = new Vector2Int(-1, 24);


    private float tickCounter;

    private void Start()
    {
        // Starting full means the first tick comes a whole tickDuration after Start.
        tickCounter = tickDuration;
    }


    private void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
            return;

        if (Petlover_Manager.instance.states.gameState == Petlover_StatesManager.TamaGameStates.Idle ||
            Petlover_Manager.instance.states.gameState == Petlover_StatesManager.TamaGameStates.OnStats ||
            Petlover_Manager.instance.states.gameState == Petlover_StatesManager.TamaGameStates.OnMenu)
        {
            // The counter only runs in the three listed states and is paused, not reset, in
            // others; with tickDuration 10 a tick needs 10 seconds spent in those states.
            tickCounter -= Time.deltaTime;
            if (tickCounter > 0)
                return;
            // Reset to the full duration rather than adding the leftover, so frame overshoot is
            // dropped.
            tickCounter = tickDuration;

            // updatePerlevel is indexed by the cast growState, so the array must hold one entry
            // per enum value in enum order; the entry's state field is not checked. Operation 1
            // adds and -1 subtracts, e.g. energy 5 with energyDecreasePerTick 2 gives 5 + 2 * -1 =
            // 3.
            ModifyValue(ref Petlover_Manager.instance.states.level_Grow,    1,  updatePerlevel[(int)Petlover_Manager.instance.states.growState].growIncreasePerTick);
            ModifyValue(ref Petlover_Manager.instance.states.level_Energy,  -1, updatePerlevel[(int)Petlover_Manager.instance.states.growState].energyDecreasePerTick);
            ModifyValue(ref Petlover_Manager.instance.states.level_Hunger,  -1, updatePerlevel[(int)Petlover_Manager.instance.states.growState].hungerDecreasePerTick);
            ModifyValueFlies(ref Petlover_Manager.instance.states.level_Hygine,  -1, updatePerlevel[(int)Petlover_Manager.instance.states.growState].hygineDecreasePerTick);
            ModifyValue(ref Petlover_Manager.instance.states.level_Fun,     -1, updatePerlevel[(int)Petlover_Manager.instance.states.growState].funDecreasePerTick);



            // Keeps the open stats screen in step with the values just changed.
            if (Petlover_Manager.instance.states.gameState == Petlover_StatesManager.TamaGameStates.OnStats)
                Petlover_Manager.instance.optionsAndStats.StatsExploration_UpdateDataWhileMenuIsOpen();
                

            // Growth is checked before death on the same tick.
            GetIfGrown();
            GetIfDead();
            
        }
    }

    /// <summary>
    /// Unknown keys change nothing; "Work" feeds money, clamped to the same range as the other
    /// stats. A negative amount subtracts.
    /// </summary>
    public void UpdateValue_AddToValue(string stat, int amount)
    {
        switch (stat)
        {
            case "Sleep":
                Petlover_Manager.instance.states.level_Energy += amount;
                Petlover_Manager.instance.states.level_Energy = Mathf.Clamp(Petlover_Manager.instance.states.level_Energy, maxValue.x, maxValue.y);
                break;
            case "Food":
                Petlover_Manager.instance.states.level_Hunger += amount;
                Petlover_Manager.instance.states.level_Hunger = Mathf.Clamp(Petlover_Manager.instance.states.level_Hunger, maxValue.x, maxValue.y);
                break;
            case "Hygine":
                Petlover_Manager.instance.states.level_Hygine += amount;
                Petlover_Manager.instance.states.level_Hygine = Mathf.Clamp(Petlover_Manager.instance.states.level_Hygine, maxValue.x, maxValue.y);
                break;
            case "Fun":
                Petlover_Manager.instance.states.level_Fun += amount;
                Petlover_Manager.instance.states.level_Fun = Mathf.Clamp(Petlover_Manager.instance.states.level_Fun, maxValue.x, maxValue.y);
                break;
            case "Work":
                Petlover_Manager.instance.states.level_Money += amount;
                Petlover_Manager.instance.states.level_Money = Mathf.Clamp(Petlover_Manager.instance.states.level_Money, maxValue.x, maxValue.y);
                break;
        }  
    }

    private void ModifyValue(ref int value, int operation, int toAdd)
    {
        value += toAdd * operation;
        // Example: 23 + 3 = 26 clamps to 24; 0 - 5 = -5 clamps to -1 with the default range.
        value = Mathf.Clamp(value, maxValue.x, maxValue.y);
    }

    private void ModifyValueFlies(ref int value, int operation, int toAdd)
    {
        value += toAdd * operation;
        value = Mathf.Clamp(value, maxValue.x, maxValue.y);


        
        // Runs on every tick, so flies are shown while hygiene is 3 or less and hidden once it
        // rises above 3.
        Petlover_Manager.instance.optionsAndStats.TurnOnOffFlies(value <= 3);
    }

    private void GetIfGrown()
    {
        // Once grown, growth never triggers again. Since level_Grow is clamped to maxValue.y,
        // reaching that value exactly is the trigger, and the Grow action repeats on each tick
        // while the conditions hold.
        if (Petlover_Manager.instance.states.growState == Petlover_StatesManager.TamaGrowStates.Grown)
            return;

        if (Petlover_Manager.instance.states.level_Grow < maxValue.y)
            return;

        if (Petlover_Manager.instance.states.gameState == Petlover_StatesManager.TamaGameStates.OnStats ||
            Petlover_Manager.instance.states.gameState == Petlover_StatesManager.TamaGameStates.OnMenu)
        {
            // Menus and stats are closed before the event is played.
            Petlover_Manager.instance.optionsAndStats.ExitFromStatsForEvent();
        }

        Petlover_Manager.instance.optionsAndStats.DoAction(Petlover_StatesManager.TamaGameStates.Grow);
    }

    private void GetIfDead()
    {
        // Death needs more than one of the four stats below zero, i.e. at least two; energy -1 and
        // hunger -1 kill, a single negative stat does not.
        if (new bool[]
        {
            Petlover_Manager.instance.states.level_Energy < 0,
            Petlover_Manager.instance.states.level_Hunger < 0,
            Petlover_Manager.instance.states.level_Hygine < 0,
            Petlover_Manager.instance.states.level_Fun < 0
        }.Count(b => b) > 1)
            Play_DeathOfTrolley();
    }

    private void Play_DeathOfTrolley()
    {
        if (Petlover_Manager.instance.states.gameState == Petlover_StatesManager.TamaGameStates.OnStats ||
            Petlover_Manager.instance.states.gameState == Petlover_StatesManager.TamaGameStates.OnMenu)
        {
            Petlover_Manager.instance.optionsAndStats.ExitFromStatsForEvent();
        }

        // Flies are switched off before the Dead action.
        Petlover_Manager.instance.optionsAndStats.TurnOnOffFlies(false);
        Petlover_Manager.instance.optionsAndStats.DoAction(Petlover_StatesManager.TamaGameStates.Dead);
    }
}

/// <summary>
/// One entry per grow state, read by position, not by its state field.
/// </summary>
[System.Serializable]
public class Petlove_UpdatePerState
{
    public Petlover_StatesManager.TamaGrowStates state;
    [Space(20)]
    public int growIncreasePerTick;
    public int energyDecreasePerTick;
    public int hungerDecreasePerTick;
    public int hygineDecreasePerTick;
    public int funDecreasePerTick;
}
