/*
 * Forwards settings menu actions to GM_ConfigSystem, and save deletion to GM_PlayerData, so UI
 * events can reach those singletons. Each int argument is passed through unchanged, and its
 * meaning is up to the called setter.
 */
using UnityEngine;

public class MenuSettingsBridge : MonoBehaviour
{
    public void _SetResolution(int addSus)
    {
        GM_ConfigSystem.instance.SetResolution(addSus);
    }

    public void _SetFullScreen()
    {
        GM_ConfigSystem.instance.SetFullScreen();
    }

    public void _SetMasterAudio(int addSus)
    {
        GM_ConfigSystem.instance.SetMasterValue(addSus);
    }

    public void _SetMusicAudio(int addSus)
    {
        GM_ConfigSystem.instance.SetMusicValue(addSus);
    }

    public void _SetSoundAudio(int addSus)
    {
        GM_ConfigSystem.instance.SetSoundValue(addSus);
    }

    public void _SetVoiceAudio(int addSus)
    {
        GM_ConfigSystem.instance.SetVoiceValue(addSus);
    }

    public void _SetLanguange(int addSus)
    {
        GM_ConfigSystem.instance.SetLanguage(addSus);
    }

    public void _SetLanguageDirectly(int language)
    {
        // Passes a language value to SetLanguageDirectly, whereas _SetLanguange passes addSus to
        // SetLanguage.
        GM_ConfigSystem.instance.SetLanguageDirectly(language);
    }

    public void _SetHue(int addSus)
    {
        GM_ConfigSystem.instance.SetHue(addSus);
    }
    public void _SetSat(int addSus)
    {
        GM_ConfigSystem.instance.SetSaturation(addSus);
    }
    public void _SetValue(int addSus)
    {
        GM_ConfigSystem.instance.SetValue(addSus);
    }

    public void _SetInvert()
    {
        GM_ConfigSystem.instance.SetInverted();
    }

    public void _SetVipLever()
    {
        GM_ConfigSystem.instance.SetDLCLever();
    }

    public void _SaveConfiguration()
    {
        // Saving is a separate call from the setters above.
        GM_ConfigSystem.instance.SettingsSave();
    }

    public void _DeleteSavedData()
    {
        // Unlike the rest, this goes to GM_PlayerData rather than GM_ConfigSystem.
        GM_PlayerData.instance.DeleteTheGame();
    }
}
