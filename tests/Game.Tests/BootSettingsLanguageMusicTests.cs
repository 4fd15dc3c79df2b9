using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootSettingsLanguageMusicTests : World
{
    /// <summary>
    /// Reads GM_ConfigSystem's private mixer through EngineHost.GetField and returns what it holds
    /// for the named parameter; GetFloat's success flag is ignored, so whatever it writes to the
    /// out value is returned.
    /// </summary>
    private static float MixerLevel(string parameter)
    {
        UnityEngine.Audio.AudioMixer mixer = EngineHost.GetField<UnityEngine.Audio.AudioMixer>(GM_ConfigSystem.instance, "mixer");
        mixer.GetFloat(parameter, out float value);
        return value;
    }

    [Fact]
    public void Start_GoesToConfigOnFirstRun_AndToDisclaimerOnceSettingsWereSaved()
    {
        Boot();
        EngineHost.Step();
        Assert.Equal(BootScene.Config, SceneManager.GetActiveScene().name);

        GM_ConfigSystem.instance.SettingsSave();
        EngineHost.Reset();
        ClearSingletons();
        EngineHost.PersistentDataPath = dataPath;
        Boot();
        EngineHost.Step();
        Assert.Equal(BootScene.Disclaimer, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Settings_ChangeScreenVolumesLanguageColour_AndSaveLoadsBack()
    {
        Boot();
        MenuSettingsBridge bridge = Make<MenuSettingsBridge>("Settings");
        bridge._SetResolution(-1);
        bridge._SetFullScreen();
        bridge._SetMusicAudio(-5);
        bridge._SetSoundAudio(-10);
        bridge._SetLanguange(3);
        bridge._SetHue(4);
        bridge._SetSat(30);
        bridge._SetValue(-1);
        bridge._SetInvert();

        Assert.Equal(1280, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.Equal(20f * Mathf.Log(0.5005f), MixerLevel("Music"), 3);
        Assert.Equal(20f * Mathf.Log(0.001f), MixerLevel("Sound"), 3);
        // The UI group is expected to follow the sound level, and Master is expected to stay at 0.
        Assert.Equal(MixerLevel("Sound"), MixerLevel("UI"));
        Assert.Equal(0f, MixerLevel("Master"), 3);
        Color tint = GM_ConfigSystem.instance.GetColor();
        Assert.Equal(Color.HSVToRGB(0.2f, 0.5f, 0.875f), tint);
        Assert.Equal(1f, GM_ConfigSystem.instance.UI_Material.GetFloat("_Invert"));
        // new Color(r, g, b) sets alpha to 1, so the material is expected to carry the tint's
        // colour with full alpha, whatever alpha the tint itself has.
        Assert.Equal(new Color(tint.r, tint.g, tint.b), GM_ConfigSystem.instance.UI_Material.GetColor("_Color"));

        bridge._SaveConfiguration();
        ConfigFile loaded = GM_SaveSystem.LoadConfigData();
        Assert.True(loaded.fileReady);
        Assert.Equal(1, loaded.resolution);
        Assert.False(loaded.fullscreen);
        Assert.Equal(5, loaded.musicV);
        Assert.Equal(0, loaded.soundV);
        Assert.Equal(3, loaded.language);
        Assert.True(loaded.invertColor);
        Assert.Equal(new[] { 0.2f, 0.5f, 0.875f }, loaded.color);
    }

    [Fact]
    public void LocalisedText_FollowsTheChosenLanguage()
    {
        Boot();
        GameObject label = new GameObject("Play", typeof(RectTransform));
        label.SetActive(false);
        TextMeshProUGUI text = label.AddComponent<TextMeshProUGUI>();
        EngineHost.SetField(label.AddComponent<Language_MenuLines>(), "menuLine", 1);
        TextMeshProUGUI setting = Make<TextMeshProUGUI>("Fullscreen");
        setting.gameObject.SetActive(false);
        EngineHost.SetField(setting.gameObject.AddComponent<Language_ConfigurableStuff>(), "configuration", GM_ConfigSystem.ConfigurationThing.Fullscreen);
        setting.gameObject.SetActive(true);
        label.SetActive(true);
        Assert.Equal("Play", text.text);
        Assert.Equal("Fullscreen", setting.text);

        GM_ConfigSystem.instance.SetLanguage(3);
        Assert.Equal("Spielen", text.text);
        GM_ConfigSystem.instance.SetFullScreen();
        // The fullscreen toggle changes the option's own label, which is shown in the language
        // chosen at that point.
        Assert.Equal("Fenster", setting.text);

        // SetLanguageDirectly picks index 6 outright, whereas SetLanguage steps relative to the
        // current language, as the wrap test shows. Switching to Japanese also swaps the label's
        // font.
        GM_ConfigSystem.instance.SetLanguageDirectly(6);
        Assert.Equal("プレイ", text.text);
        Assert.Equal(GM_ConfigSystem.instance.font_Japanese, text.font);

        // A label no longer shown stops following the language.
        label.SetActive(false);
        GM_ConfigSystem.instance.SetLanguage(1);
        Assert.Equal("プレイ", text.text);
    }

    [Fact]
    public void Music_SelectorAsksForASong_IntroThenLoop()
    {
        Boot();
        Make<Music_Selector>("Music", ("musicIndex", 1));
        EngineHost.Step(3);
        AudioSource source = GM_MusicMaster.instance.GetComponent<AudioSource>();
        Assert.Equal("StageSelection_Intro", source.clip.name);
        Assert.False(source.loop);

        EngineHost.Run(1f);
        Assert.Equal(0.35f, source.volume, 3);
        EngineHost.Run(4f);
        Assert.Equal("StageSelection_Loop", source.clip.name);
        Assert.True(source.loop);
        Assert.True(source.isPlaying);
        Assert.Equal(GM_ConfigSystem.instance.musicGroup, source.outputAudioMixerGroup);

        // Stopped, the same song asked for again starts over.
        GM_MusicMaster.instance.StopSong();
        Make<Music_Selector>("Music", ("musicIndex", 1));
        EngineHost.Step(3);
        Assert.True(source.isPlaying);
        Assert.Equal("StageSelection_Intro", source.clip.name);
    }

    [Theory]
    [InlineData(11, 1, 0)]
    [InlineData(0, -1, 11)]
    [InlineData(5, 2, 7)]
    public void Language_WrapsOverTwelveLanguages(int start, int step, int expected)
    {
        Boot();
        GM_ConfigSystem.instance.SetLanguageDirectly(start);
        GM_ConfigSystem.instance.SetLanguage(step);
        Assert.Equal(expected, GM_ConfigSystem.instance.configFile.language);
    }

    [Fact]
    public void Resolution_StepsAreClampedToTheSixSizes()
    {
        Boot();
        GM_ConfigSystem.instance.SetResolution(10);
        Assert.Equal("3840x2160", GM_ConfigSystem.instance.GiveResolution());
        GM_ConfigSystem.instance.SetResolution(-10);
        Assert.Equal("960x540", GM_ConfigSystem.instance.GiveResolution());
        Assert.Equal(540, Screen.height);
    }

    [Theory]
    [InlineData("Hello", "font_AllmostAll")]
    [InlineData("こんにちは", "font_Japanese")]
    [InlineData("안녕하세요", "font_Korean")]
    [InlineData("这个国家", "font_Chinese_Simp")]
    [InlineData("這個國家", "font_chinese_Trad")]
    [InlineData("Привет", "font_russian")]
    [InlineData("", "font_AllmostAll")]
    public void FontForText_FollowsTheScriptOfMostCharacters(string text, string font)
    {
        Boot();
        TMP_FontAsset expected = EngineHost.GetField<TMP_FontAsset>(GM_ConfigSystem.instance, font);
        Assert.Equal(expected, GM_ConfigSystem.instance.GetRightFonf_SpecificText(text, false));
    }
}
