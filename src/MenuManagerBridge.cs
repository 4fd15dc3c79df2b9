/*
 * Exposes methods that UI events can call, forwarding menu changes to GM_ControlManager and scene
 * loads to GM_SceneLoader with fixed scene names.
 */
using UnityEngine;

public class MenuManagerBridge : MonoBehaviour
{
    public void _0_OpenMenu(string menu)
    {
        GM_ControlManager.instance.SetNewMenu(menu);
    }

    public void _1_QuitGame()
    {
        GM_SceneLoader.instance.QuitGame();
    }

    public void _2_LoadDisclamer()
    {
        // LoadSceneRaw takes only a scene name; the other loads also pass the game state the
        // director should move to.
        GM_SceneLoader.instance.LoadSceneRaw("003_Bueno");
    }

    public void _2_LoadScene()
    {
        GM_SceneLoader.instance.LoadNewScene("000_StageSelection", GM_GameDirector.GameState.StageSelect);
    }


    public void _2_LoadTitleScreen()
    {
        GM_SceneLoader.instance.LoadNewScene("000_TitleScreen", GM_GameDirector.GameState.TitleScreen);
    }

    public void _2_LoadFakeScene()
    {
        // Loads the end selection scene but passes the stage select state.
        GM_SceneLoader.instance.LoadNewScene("002_EndSelection", GM_GameDirector.GameState.StageSelect);
    }


    public void _3_LoadWishlist()
    {
        GM_SceneLoader.instance.LoadNewScene("001_DemoThanksForPlaying", GM_GameDirector.GameState.TitleScreen);
    }
}
