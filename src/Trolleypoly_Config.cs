/*
 * Drives the in-game settings buttons for music, inverted colours and fullscreen, forwarding each
 * toggle to GM_ConfigSystem and mirroring it on the button sprites. Start snapshots the stored
 * config, so ResetToOriginalValues can restore it when the level is left, while the toggles change
 * it only for the session.
 */
using UnityEngine;

public class Trolleypoly_Config : MonoBehaviour
{ 
    public static Trolleypoly_Config instance;
    [SerializeField] private Trolleypoly_ConfigButtons[] configButtons;

    //runtime changes
    bool music;
    bool inverted;
    bool fullscreen;

    int music_OG;
    int music_OG_OG;
    bool inverted_OG;
    bool fullscreen_OG;
    int fullscreen_Res_Value_OG;
    int fullscreen_Res_Value_Small;

    private void Awake() {instance = this;}

    private void Start()
    {
        music = GM_ConfigSystem.instance.configFile.musicV > 0;
        music_OG = GM_ConfigSystem.instance.configFile.musicV;
        music_OG_OG = music_OG;
        // A muted config would leave nothing to switch back on to, so a zero volume is replaced by
        // 2 for toggling; music_OG_OG keeps the real stored value for the reset.
        music_OG = music_OG == 0 ? 2 : music_OG;
        
        
        inverted = GM_ConfigSystem.instance.configFile.invertColor;
        inverted_OG = inverted;

        fullscreen = GM_ConfigSystem.instance.configFile.fullscreen;
        fullscreen_OG = fullscreen;
        fullscreen_Res_Value_OG = GM_ConfigSystem.instance.configFile.resolution;
        // Windowed mode uses one resolution step below the stored one, floored at 0: a stored 3
        // gives 2, and a stored 0 stays 0.
        fullscreen_Res_Value_Small = fullscreen_Res_Value_OG - 1;
        fullscreen_Res_Value_Small = fullscreen_Res_Value_Small < 0 ? 0 : fullscreen_Res_Value_Small;

        configButtons[0].SetSprites(music);
        configButtons[1].SetSprites(inverted);
        configButtons[2].SetSprites(fullscreen);
        configButtons[3].SetSprites(true);
        configButtons[4].SetSprites(true);
    }
    public void _ToggleMusic()
    {
        music = !music;
        configButtons[0].SetSprites(music);
        GM_ConfigSystem.instance.SetSpecificMusicValue(music ? music_OG : 0);
    }

    public void _Toggle_Inverted()
    {
        inverted = !inverted;
        configButtons[1].SetSprites(inverted);
        GM_ConfigSystem.instance.SetSpecificInverted(inverted);
    }

    public void _Toggle_Fullscreen()
    {
        fullscreen = !fullscreen;
        // Keeps the game running while unfocused only in windowed mode.
        Application.runInBackground = !fullscreen;
        configButtons[2].SetSprites(fullscreen);
        GM_ConfigSystem.instance.SetSpecificScreenSize(fullscreen, fullscreen ? fullscreen_Res_Value_OG : fullscreen_Res_Value_Small);
    }

    public void ResetToOriginalValues()
    {
        //get back to what the game originally had.
        GM_ConfigSystem.instance.SetSpecificMusicValue(music_OG_OG);
        GM_ConfigSystem.instance.SetSpecificInverted(inverted_OG);
        GM_ConfigSystem.instance.SetSpecificScreenSize(fullscreen_OG, fullscreen_Res_Value_OG);
        Application.runInBackground = false;
    }
}
