/*
 * Turns the three device buttons into game actions. Button_Press plays a press sound and picks a
 * handler by button ID. Each handler then branches on the game state held by the manager's states,
 * calling the menu, stats and lever routines and playing feedback sounds. States with no action
 * for that button play an error sound, while Dead and StageEnded ignore the press silently.
 */
using UnityEngine;

public class Petlover_Input : MonoBehaviour
{
    /// <summary>
    /// Left confirms: on the menu it runs the highlighted entry, on the stats screen it pages
    /// forward, and during the decision phase it tries the lever.
    /// </summary>
    private void Button_Left() 
    {
        switch (Petlover_Manager.instance.states.gameState)
        {
            case Petlover_StatesManager.TamaGameStates.OnMenu:

                // The highlighted entry is read from menuStates, which the menu exploration code
                // keeps equal to the highlighted option index plus one.
                switch (Petlover_Manager.instance.states.menuStates)
                {
                    case Petlover_StatesManager.TamaMenuStates.Stats:
                        // Closing the menu first hides the icons and resets the menu state, then
                        // the stats screen opens. The early return skips the shared reset below.
                        Petlover_Manager.instance.optionsAndStats.MenuExploration_CloseMenu();
                        Petlover_Manager.instance.optionsAndStats.StatsExploration_PrepareMenu();
                        Petlover_Manager.instance.soundPlayer.Play("I_Open");
                        return;

                    case Petlover_StatesManager.TamaMenuStates.Sleep:
                        Petlover_Manager.instance.optionsAndStats.DoAction(Petlover_StatesManager.TamaGameStates.Sleep);
                        break;

                   // The Clean and Play entries map to the Hygine and Fun game states. DoAction
                   // switches the game state and starts the matching animation.
                   case Petlover_StatesManager.TamaMenuStates.Food:
                        Petlover_Manager.instance.optionsAndStats.DoAction(Petlover_StatesManager.TamaGameStates.Food);
                        break;

                    case Petlover_StatesManager.TamaMenuStates.Clean:
                        Petlover_Manager.instance.optionsAndStats.DoAction(Petlover_StatesManager.TamaGameStates.Hygine);
                        break;

                    case Petlover_StatesManager.TamaMenuStates.Play:
                        Petlover_Manager.instance.optionsAndStats.DoAction(Petlover_StatesManager.TamaGameStates.Fun);
                        break;

                    case Petlover_StatesManager.TamaMenuStates.Work:
                        Petlover_Manager.instance.optionsAndStats.DoAction(Petlover_StatesManager.TamaGameStates.Work);
                        break;
                   
                }

                // Runs for every entry except Stats, including when no case matched.
                Petlover_Manager.instance.optionsAndStats.MenuExploration_TurnOffMenuIcons();
                Petlover_Manager.instance.soundPlayer.Play("I_Select");

                Petlover_Manager.instance.states.menuStates = Petlover_StatesManager.TamaMenuStates.off;

                break;

            case Petlover_StatesManager.TamaGameStates.OnStats:
                Petlover_Manager.instance.optionsAndStats.StatsExploration_NavigateStats();
                Petlover_Manager.instance.soundPlayer.Play("I_Select");

                break;

            case Petlover_StatesManager.TamaGameStates.Desition:
                Petlover_Manager.instance.optionsAndStats.AttempToMoveLever();

                break;

            case Petlover_StatesManager.TamaGameStates.Dead:
                break;

            case Petlover_StatesManager.TamaGameStates.StageEnded:
                break;

            // Reached in Idle and in the busy action states such as Sleep or Work.
            default:
                Petlover_Manager.instance.soundPlayer.Play("I_Error");

                break;
        }
    }
    /// <summary>
    /// Center opens the menu from Idle and steps to the next entry while the menu is open.
    /// </summary>
    private void Button_Center() 
    {
        switch (Petlover_Manager.instance.states.gameState)
        {
            case Petlover_StatesManager.TamaGameStates.Idle:
                Petlover_Manager.instance.soundPlayer.Play("I_Open");
                Petlover_Manager.instance.optionsAndStats.MenuExploration_PrepareMenu();
                break;

            case Petlover_StatesManager.TamaGameStates.OnMenu:
                Petlover_Manager.instance.optionsAndStats.MenuExploration_ExploreMenu();
                Petlover_Manager.instance.soundPlayer.Play("I_Select");
                break;

            // No sound here, because NavigateStats plays its own select or close sound.
            case Petlover_StatesManager.TamaGameStates.OnStats:
                Petlover_Manager.instance.optionsAndStats.StatsExploration_NavigateStats();
                break;

            case Petlover_StatesManager.TamaGameStates.Desition:
                Petlover_Manager.instance.optionsAndStats.AttempToMoveLever();

                break;

            case Petlover_StatesManager.TamaGameStates.Dead:
                break;

            case Petlover_StatesManager.TamaGameStates.StageEnded:
                break;

            default:
                Petlover_Manager.instance.soundPlayer.Play("I_Error");
                break;
        }
    }
    /// <summary>
    /// Right backs out of whichever screen is open.
    /// </summary>
    private void Button_Right() 
    {
        switch (Petlover_Manager.instance.states.gameState)
        {
            case Petlover_StatesManager.TamaGameStates.OnMenu:
                Petlover_Manager.instance.optionsAndStats.MenuExploration_CloseMenu();
                Petlover_Manager.instance.soundPlayer.Play("I_Close");
                break;

            case Petlover_StatesManager.TamaGameStates.OnStats:
                Petlover_Manager.instance.optionsAndStats.StatsExploration_CloseStats();
                Petlover_Manager.instance.soundPlayer.Play("I_Close");
                break;

            case Petlover_StatesManager.TamaGameStates.Dead:
                break;

            case Petlover_StatesManager.TamaGameStates.StageEnded:
                break;

            default:
                Petlover_Manager.instance.soundPlayer.Play("I_Error");
                break;
        }
    }

    /// <summary>
    /// Called by each button with its ID. An ID other than left, center or right only plays the
    /// press sound.
    /// </summary>
    public void Button_Press(string button) 
    {
        Petlover_Manager.instance.soundPlayer.Play("Rubber");

        switch (button) 
        {
            case "left":
                Button_Left();
                break;

            case "center":
                Button_Center();
                break;

            case "right":
                Button_Right();
                break;
        }
    }
}
