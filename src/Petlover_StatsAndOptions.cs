/*
 * Runs the pet's timed actions on the trolley animator and drives the menu and stats screens.
 * DoAction records the animation to wait for and sets checkState. Update then polls the animator
 * and, once that animation has played through, applies the stat changes for the current game state
 * and returns the pet to Idle. Work chains into a decision phase, where AttempToMoveLever can swap
 * the animation mid-play. The menu shows one option icon at a time, and the stats screen shows two
 * stats per page.
 */
using UnityEngine;

public class Petlover_StatsAndOptions : MonoBehaviour
{
    [Header("-ANIMATOR-")]
    [SerializeField] private Animator trolleyAnim;

    [SerializeField] private GameObject flies;
    /// <summary>
    /// Mirrors the last TurnOnOffFlies request, so the stats screen can hide the flies and restore
    /// them on close.
    /// </summary>
    private bool showFlies;


    [Header("-GAMEPLAT SCREEN-")]
    [SerializeField] private GameObject gameplayScreen;

    [Space(10)]
    [Header("---- OPTIONS ----")]
    [SerializeField] private GameObject[] options;

    [Space(10)]
    [Header("-STATS SCREEN-")]
    [SerializeField] private GameObject statsScreen;
    [SerializeField] private SpriteRenderer option_A;
    [SerializeField] private SpriteRenderer filler_A;
    [SerializeField] private SpriteRenderer option_B;
    [SerializeField] private SpriteRenderer filler_B;

    [Space(10)]
    [SerializeField] private Sprite[] icons;
    [SerializeField] private Sprite[] fillers;

    private int maxMenuExploration;
    private int previusMenuExploration;
    private int currentMenuExploration;

    private bool[] statsToShow;
    private int previusStatScreen;
    /// <summary>
    /// Index of the left stat on the current page. It starts at 0 and moves by 2, so the right stat
    /// is the next index.
    /// </summary>
    private int currentStatScreen;


    /// <summary>
    /// Stat index i pairs icons[i] with statsIDs[i]. The IDs are the ones GetStatsLevel recognizes.
    /// </summary>
    private string[] statsIDs = new string[6] { "Grow", "Sleep", "Food", "Hygine", "Fun", "Work" };

    private void Start()
    {
        foreach (GameObject option in options)
        {
            option.SetActive(false);
        }
    }

    /// <summary>
    /// Polling state shared by DoAction, AttempToMoveLever and Update. checkState enables the wait,
    /// fullAnimationName is the animator state being waited on, and actionName is the stat ID that
    /// the finished action raises.
    /// </summary>
    bool checkState;
    string fullAnimationName;
    string actionName;
    private void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            return;
        }

        if (!checkState) 
        {
            return;
        }

        // Both must hold: layer 0 has finished one play-through and is in the awaited state. A
        // replaced animation, or one not yet started, keeps the wait going.
        bool a = trolleyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
        bool b = trolleyAnim.GetCurrentAnimatorStateInfo(0).IsName(fullAnimationName);

        if (!a || !b) 
        {
            return;
        }

        switch (Petlover_Manager.instance.states.gameState)
        {
            case Petlover_StatesManager.TamaGameStates.Grow:
                // Moves to the next grow stage, for example Egg to Boy, and restarts the grow
                // level from 0.
                Petlover_Manager.instance.states.growState += 1;
                Petlover_Manager.instance.states.level_Grow = 0;
                break;

            case Petlover_StatesManager.TamaGameStates.Dead:
                // Ends the run without returning to Idle. checkState is cleared so the loss is
                // triggered once.
                Petlover_Manager.instance.states.gameState = Petlover_StatesManager.TamaGameStates.StageEnded;

                Petlover_Manager.instance.LoseTheGame();

                checkState = false;
                return;

            case Petlover_StatesManager.TamaGameStates.Sleep:
                // actionName is the stat ID matching this state, so the performed stat gains 6 and
                // another stat drops by 1.
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue(actionName, 6);
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue("Food", -1);

                break;

            case Petlover_StatesManager.TamaGameStates.Food:
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue(actionName, 6);
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue("Sleep", -1);

                break;

            case Petlover_StatesManager.TamaGameStates.Hygine:

                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue(actionName, 6);
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue("Sleep", -1);
                // Flies appear when hygiene is 3 or lower after the update.
                Petlover_Manager.instance.optionsAndStats.TurnOnOffFlies(Petlover_Manager.instance.states.level_Hygine <= 3);

                break;

            case Petlover_StatesManager.TamaGameStates.Fun:
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue(actionName, 6);
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue("Hygine", -1);
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue("Food", -1);

                break;

            case Petlover_StatesManager.TamaGameStates.Work:
                // Does not finish the action. The wait switches to the decision animation and
                // checkState stays set, so the Desition case runs when that animation ends.
                fullAnimationName = "Grown_NoAction";
                trolleyAnim.Play(fullAnimationName);
                Petlover_Manager.instance.states.gameState = Petlover_StatesManager.TamaGameStates.Desition;

                return;

            case Petlover_StatesManager.TamaGameStates.Desition:
                // actionName is still Work from DoAction, so money gains 4 whichever decision
                // animation finished, and the Work sound stops.
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue(actionName, 4);
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue("Food", -1);
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue("Hygine", -1);
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue("Sleep", -1);
                Petlover_Manager.instance.levelUpdater.UpdateValue_AddToValue("Fun", -1);

                Petlover_Manager.instance.soundPlayer.Stop(actionName);

                // At 12 money or more the run is won. The early return leaves the victory
                // animation playing instead of Idle.
                if (Petlover_Manager.instance.states.level_Money >= 12) 
                {
                    trolleyAnim.Play("Vicotory");

                    Petlover_Manager.instance.WinTheGame();

                    return;
                }

                break;
        }

        checkState = false;
        // Animator state names are the grow stage joined to the game state, for example Boy_Idle.
        trolleyAnim.Play(Petlover_Manager.instance.states.growState + "_" + Petlover_StatesManager.TamaGameStates.Idle);
        Petlover_Manager.instance.states.gameState = Petlover_StatesManager.TamaGameStates.Idle;
    }

    /// <summary>
    /// For an Egg doing Food, the animation is Egg_Food and the stat ID is Food. The same enum name
    /// is played as the sound.
    /// </summary>
    public void DoAction(Petlover_StatesManager.TamaGameStates action) 
    {
        fullAnimationName = Petlover_Manager.instance.states.growState + "_" + action;
        actionName = action.ToString();
        Petlover_Manager.instance.states.gameState = action;

        trolleyAnim.Play(fullAnimationName);
        checkState = true;

        Petlover_Manager.instance.soundPlayer.Play(action.ToString());
    }

    public void AttempToMoveLever() 
    {
        // The lever works only in the first 20% of the current animation and only once. Later or
        // repeated attempts play an error.
        if (trolleyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.2f ||
            trolleyAnim.GetCurrentAnimatorStateInfo(0).IsName("Grown_Action"))
        {
            Petlover_Manager.instance.soundPlayer.Play("I_Error");
            return;
        }

        float currentActionTime = trolleyAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;

        fullAnimationName = "Grown_Action";

        // Grown_Action starts from the same normalized point, so a pull at 0.1 continues at 0.1.
        // The new fullAnimationName makes Update wait for this animation instead.
        trolleyAnim.Play(fullAnimationName, 0, currentActionTime);

        Petlover_Manager.instance.soundPlayer.Play("I_Select");
    }

    public void TurnOnOffFlies(bool showFlies) 
    {
        this.showFlies = showFlies;

        if (Petlover_Manager.instance.states.gameState == Petlover_StatesManager.TamaGameStates.OnStats)
        {
            return;
        }

        flies.SetActive(showFlies);
    }

    public void StatsExploration_PrepareMenu() 
    {
        gameplayScreen.SetActive(false);
        statsScreen.SetActive(true);

        if (showFlies) 
        {
            flies.gameObject.SetActive(false);
        }

        currentStatScreen = 0;
        statsToShow = Petlover_Manager.instance.states.GetAvailableStats();

        option_A.sprite = icons[currentStatScreen];
        option_B.sprite = icons[currentStatScreen + 1];
        filler_A.sprite = GetFillerInfo(statsIDs[currentStatScreen]);
        filler_B.sprite = GetFillerInfo(statsIDs[currentStatScreen+1]);

        bool lvlA = statsToShow[currentStatScreen];
        bool lvlB = statsToShow[currentStatScreen+1];

        option_A.gameObject.SetActive(lvlA);
        filler_A.gameObject.SetActive(lvlA);

        option_B.gameObject.SetActive(lvlB);
        filler_B.gameObject.SetActive(lvlB);

        Petlover_Manager.instance.states.gameState = Petlover_StatesManager.TamaGameStates.OnStats;
    }

    public void StatsExploration_NavigateStats() 
    {
        currentStatScreen+=2;

        // With six stats the pages start at 0, 2 and 4, and stepping from 4 to 6 closes the
        // screen.
        if (currentStatScreen > statsToShow.Length -1) 
        {
            StatsExploration_CloseStats();
            return;
        }

        bool lvlA = statsToShow[currentStatScreen];
        bool lvlB = statsToShow[currentStatScreen +1];

        // A page where neither stat is available closes the screen instead of being shown, even if
        // a later page has one.
        if (!lvlA && !lvlB) 
        {
            StatsExploration_CloseStats();
            return;
        }

        option_A.gameObject.SetActive(lvlA);
        filler_A.gameObject.SetActive(lvlA);
        
        option_B.gameObject.SetActive(lvlB);
        filler_B.gameObject.SetActive(lvlB);

        option_A.sprite = icons[currentStatScreen];
        option_B.sprite = icons[currentStatScreen + 1];
        filler_A.sprite = GetFillerInfo(statsIDs[currentStatScreen]);
        filler_B.sprite = GetFillerInfo(statsIDs[currentStatScreen + 1]);

        Petlover_Manager.instance.soundPlayer.Play("I_Select");
    }

    public void StatsExploration_CloseStats() 
    {
        option_A.gameObject.SetActive(false);
        filler_A.gameObject.SetActive(false);

        option_B.gameObject.SetActive(false);
        filler_B.gameObject.SetActive(false);

        gameplayScreen.SetActive(true);
        statsScreen.SetActive(false);

        if (showFlies) 
        {
            flies.gameObject.SetActive(true);
        }

        Petlover_Manager.instance.states.gameState = Petlover_StatesManager.TamaGameStates.Idle;
        Petlover_Manager.instance.soundPlayer.Play("I_Close");
    }

    /// <summary>
    /// Refreshes only the fill bars of the current page, and only while the stats screen state is
    /// active.
    /// </summary>
    public void StatsExploration_UpdateDataWhileMenuIsOpen() 
    {
        if (Petlover_Manager.instance.states.gameState != Petlover_StatesManager.TamaGameStates.OnStats)
            return;

        filler_A.sprite = GetFillerInfo(statsIDs[currentStatScreen]);
        filler_B.sprite = GetFillerInfo(statsIDs[currentStatScreen + 1]);
    }

    private Sprite GetFillerInfo(string infoToGet) 
    {
        int tempInt = Petlover_Manager.instance.states.GetStatsLevel(infoToGet);

        // Each filler sprite covers four levels, so a level of 14 gives index 3, and a negative
        // level is clamped to 0. fillers needs an entry for the highest level divided by 4.
        tempInt /= 4;
        tempInt = tempInt < 0 ? 0 : tempInt;

        return fillers[tempInt];
    }

    /// <summary>
    /// Starts the menu on option 0, the Stats entry, and caps navigation at the grow stage's
    /// available option index.
    /// </summary>
    public void MenuExploration_PrepareMenu() 
    {
        currentMenuExploration = 0;
        previusMenuExploration = 0;

        maxMenuExploration = Petlover_Manager.instance.states.GetAvailableOptions();
        options[currentMenuExploration].gameObject.SetActive(true);

        Petlover_Manager.instance.states.gameState = Petlover_StatesManager.TamaGameStates.OnMenu;
        Petlover_Manager.instance.states.menuStates = Petlover_StatesManager.TamaMenuStates.Stats;
    }
    
    public void MenuExploration_ExploreMenu() 
    {
        previusMenuExploration = currentMenuExploration;
        currentMenuExploration++;   

        // Stepping past the last available option closes the menu to Idle. For example, with a
        // limit of 2, the third step after opening closes it.
        if (currentMenuExploration > maxMenuExploration) 
        {    
            Petlover_Manager.instance.states.gameState = Petlover_StatesManager.TamaGameStates.Idle;
            Petlover_Manager.instance.states.menuStates = Petlover_StatesManager.TamaMenuStates.off;
            
            options[previusMenuExploration].gameObject.SetActive(false);
            return;
        }

        options[previusMenuExploration].gameObject.SetActive(false);
        options[currentMenuExploration].gameObject.SetActive(true);

        // Keeps menuStates equal to the option index plus one, which Button_Left reads to pick the
        // action.
        Petlover_Manager.instance.states.menuStates += 1; 
    }

    public void MenuExploration_CloseMenu() 
    {
        foreach (GameObject option in options)
        {
            option.SetActive(false);
        }

        Petlover_Manager.instance.states.gameState = Petlover_StatesManager.TamaGameStates.Idle;
        Petlover_Manager.instance.states.menuStates = Petlover_StatesManager.TamaMenuStates.off;
    }

    /// <summary>
    /// Unlike MenuExploration_CloseMenu, this leaves gameState and menuStates for the caller to
    /// set.
    /// </summary>
    public void MenuExploration_TurnOffMenuIcons() 
    {
        foreach (GameObject option in options)
        {
            option.SetActive(false);
        }
    }

    /// <summary>
    /// Restores the gameplay screen and clears the menu without touching gameState, the stat slots
    /// or the flies.
    /// </summary>
    public void ExitFromStatsForEvent() 
    {
        gameplayScreen.SetActive(true);
        statsScreen.SetActive(false);

        foreach (GameObject option in options)
        {
            option.SetActive(false);
        }

        Petlover_Manager.instance.states.menuStates = Petlover_StatesManager.TamaMenuStates.off;
    }
}
