/*
 * Stores the pet's grow stage, its game and menu states and its stat levels. It also answers which
 * options and stats the current grow stage unlocks. Levels start at 14 and money at 0. The
 * availability queries use the availableOptions entry whose state matches growState.
 */
using UnityEngine;

public class Petlover_StatesManager : MonoBehaviour
{
    public enum TamaGrowStates { Egg, Boy, Grown}
    public TamaGrowStates growState;

    public enum TamaGameStates { OnLoad, Idle, OnMenu, OnStats,Grow, Dead, Sleep, Food, Hygine, Fun, Work, Desition, StageEnded }
    public TamaGameStates gameState;

    public enum TamaMenuStates { off, Stats, Sleep, Food, Clean, Play, Work }
    public TamaMenuStates menuStates;

    [Space(10)]
    public int level_Grow;
    public int level_Energy;
    public int level_Hunger;
    public int level_Hygine;
    public int level_Fun;
    public int level_Money;

    [Space(20)]
    [SerializeField] private Petlover_Tamagotchi_StatesAvailableOptions[] availableOptions;

    private void Start()
    {
        level_Grow = 14;
        level_Energy = 14;
        level_Hunger = 14;
        level_Hygine = 14;
        level_Fun = 14;
        level_Money = 0;
    }

    /// <summary>
    /// Maps the string IDs used by the stats screen and the updater to fields. Sleep reads energy,
    /// Food reads hunger and Work reads money, and an unknown ID gives 666.
    /// </summary>
    public int GetStatsLevel(string stat) 
    {
        switch (stat)
        {
            case "Grow": 
                return level_Grow;

            case "Sleep":
                return level_Energy;

            case "Food":
                return level_Hunger;

            case "Hygine":
                return level_Hygine;

            case "Fun":
                return level_Fun;

            case "Work":
                return level_Money;

            default:
                return 666;
        }
    }

    /// <summary>
    /// Returns the index just before the first false flag. For example, flags true, true, true,
    /// false give 2, a false first flag gives -1, and all true gives length minus one. Each grow
    /// state needs a matching entry, otherwise tempState is null.
    /// </summary>
    public int GetAvailableOptions() 
    {
        Petlover_Tamagotchi_StatesAvailableOptions tempState = System.Array.Find(availableOptions, data => data.state == growState);

        for (int i = 0; i < tempState.stats_lights_sleep_eat_wash_play_work.Length; i++)
        {
            if (!tempState.stats_lights_sleep_eat_wash_play_work[i]) 
            {
                return i - 1;
            }    
        }

        return tempState.stats_lights_sleep_eat_wash_play_work.Length - 1;
    }

    public bool[] GetAvailableStats() 
    {
        // Has six slots, one per stats screen entry. The flag array must not be longer than six,
        // or the loop indexes past this array.
        bool[] availableStateStatus = new bool[6];

        Petlover_Tamagotchi_StatesAvailableOptions tempState = System.Array.Find(availableOptions, data => data.state == growState);

        for (int i = 0; i < tempState.stats_lights_sleep_eat_wash_play_work.Length; i++)
		{
			// Slot 0 is shown whatever its flag says.
			if (i == 0) 
			{
                availableStateStatus[i] = true;
            }

            if (tempState.stats_lights_sleep_eat_wash_play_work[i]) 
			{
                availableStateStatus[i] = true;
            }
		}

        return availableStateStatus;
    }
}

/// <summary>
/// One entry per grow stage, whose flags mark which menu options and stats that stage unlocks.
/// </summary>
[System.Serializable]
public class Petlover_Tamagotchi_StatesAvailableOptions 
{
    public Petlover_StatesManager.TamaGrowStates state;
    public bool[] stats_lights_sleep_eat_wash_play_work;
}
