/*
 * Holds the game's configuration as a single persistent object. It loads a ConfigFile through
 * GM_SaveSystem in Awake and applies resolution, UI shader color and mixer volumes in Start. Its
 * step and direct setters change the config, apply the change to Unity, and notify registered
 * listeners. Two listener lists are shared state: I_ColorSet objects receive the new RGB color,
 * and I_Language objects are told which ConfigurationThing changed. Changes stay in memory until
 * SettingsSave writes them, and the class also picks TextMeshPro fonts, chooses texture variants
 * for invert mode, and fades sound and voice volume.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Linq;
using System.Runtime.InteropServices;

public class GM_ConfigSystem : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later copies destroy themselves, so other code reaches
    /// the settings through this field.
    /// </summary>
    public static GM_ConfigSystem instance;
    [SerializeField] private AudioMixer mixer;
    /// <summary>
    /// Replaced by the loaded data in SettingsStart, so any value assigned in the inspector is
    /// overwritten at Awake.
    /// </summary>
    [SerializeField] public ConfigFile configFile;
    /// <summary>
    /// Indexed by configFile.resolution; every entry is 16:9, and the setters clamp the index to
    /// 0..5.
    /// </summary>
    Vector2Int[] resolutions =
    {
        new Vector2Int(960, 540),
        new Vector2Int(1280, 720),
        new Vector2Int(1920, 1080),
        new Vector2Int(2560, 1440),
        new Vector2Int(3200, 1800),
        new Vector2Int(3840, 2160)
    };
    //AudioGroup, used for each sound effect and music.
    [HideInInspector] public AudioMixerGroup musicGroup;
    [HideInInspector] public AudioMixerGroup soundGroup;
    [HideInInspector] public AudioMixerGroup uiGroup;
    [HideInInspector] public AudioMixerGroup voiceGroup;

    /// <summary>
    /// Treated as the highest valid language index: the wrap in SetLanguage keeps
    /// configFile.language in 0..11, one slot per Languages entry.
    /// </summary>
    private int availableLanguages = 11;
    /// <summary>
    /// Passed to each I_Language listener to say which setting changed.
    /// </summary>
    public enum ConfigurationThing
    {
        Resolution, Fullscreen, AudioMaster, AudioMusic, AudioSound, AudioVoice, Language, Hue, Saturation, Value, Inverted, UseVIPLever, None
    }
    //List for all the objects that need to update their colors with the current one.
    private System.Collections.Generic.List<I_ColorSet> colorSets = new System.Collections.Generic.List<I_ColorSet>();
    /// <summary>
    /// Registered I_Language listeners; every setter here loops over this list after changing
    /// configFile.
    /// </summary>
    private System.Collections.Generic.List<I_Language> languageSets = new System.Collections.Generic.List<I_Language>();
    /// <summary>
    /// Fonts returned by the GetRightFont methods; the CJK and Cyrillic fields serve language
    /// indices 6 and up, the first two serve every other language.
    /// </summary>
    public TMPro.TMP_FontAsset font_Fancy, font_HandWritten,
        font_AllmostAll,
            font_Japanese,
            font_Korean,
            font_Chinese_Simp,
            font_chinese_Trad,
            font_russian, font_ukranian;
    /// <summary>
    /// Bold counterparts, returned only when a caller passes bold as true.
    /// </summary>
    [Space(10)]
    public TMPro.TMP_FontAsset font_AllmostAll_Bold,
        font_Japanese_Bold,
        font_Korean_Bold,
        font_Chinese_Simp_Bold,
        font_chinese_Trad_Bold,
        font_russian_Bold, font_ukranian_Bold;
    public enum FontTypeOG { Fancy, HandWritten }
    //Same order as configFile.language.
    public enum Languages { English, Spanish, Portuguese, German, French, Italian, Japanese, Korean, Chines_Simplified, Chines_Traditional, Russian, Ukranian }
    /// <summary>
    /// Material shared by the UI; Start and SetColorForAll write the two shader properties named
    /// below into it.
    /// </summary>
    [Space(20), Header("Color Mode")] public Material UI_Material;
    private string UI_Color_InvertName = "_Invert",
        UI_Color_ColorName = "_Color";
    /// <summary>
    /// Pairs of normal and inverted textures searched by GetRightTexture.
    /// </summary>
    [Space(5)] [SerializeField] private GM_Config_ColorTextures[] textureOverrides;
    private Color UI_StartColor; //Used when quiting game, so as to not save color change (will reset shader graph object)
    /// <summary>
    /// Loading the config in Awake fills configFile before any Start, including this one, reads it.
    /// targetFrameRate caps rendering at 120 frames per second when vSync is off.
    /// </summary>
    private void Awake()
    {
        //Singelton instance
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            SettingsStart();
            Application.targetFrameRate = 120;
        }
        else Destroy(gameObject);
    }
    private void Start()
    {
        // Must be read before the material is written below, otherwise the captured start color
        // would already be the config color.
        UI_StartColor = UI_Material.GetColor(UI_Color_ColorName);
        // configFile.color holds hue, saturation and value in that order, each on the 0..1 scale
        // HSVToRGB expects.
        Color startColor = Color.HSVToRGB(configFile.color[0], configFile.color[1], configFile.color[2]);
        UI_Material.SetFloat(UI_Color_InvertName, GetIfInverted() ? 1 : 0);
        // The three-argument Color constructor sets alpha to 1.
        UI_Material.SetColor(UI_Color_ColorName, new Color(startColor.r, startColor.g, startColor.b));
        // The index comes straight from the loaded file here, so it must already be in 0..5 for
        // the array access to succeed.
        Screen.SetResolution(resolutions[configFile.resolution].x, resolutions[configFile.resolution].y, configFile.fullscreen);
        // Just make sure to set them every time on start.
        AudioLevel("Master", configFile.masterV);
        AudioLevel("Music", configFile.musicV);
        AudioLevel("Sound", configFile.soundV);
        // The UI group has no setting of its own; it follows the sound volume, as in
        // SetSoundValue.
        AudioLevel("UI", configFile.soundV);
        AudioLevel("Voice", configFile.voiceV);
    }
    private void SettingsStart() //Start variables
    {
        // FindMatchingGroups returns every group whose path matches; [0] takes the first and
        // throws IndexOutOfRangeException if the mixer has no such group.
        voiceGroup = mixer.FindMatchingGroups("Voice")[0];
        soundGroup = mixer.FindMatchingGroups("Sound")[0];
        uiGroup = mixer.FindMatchingGroups("UI")[0];
        musicGroup = mixer.FindMatchingGroups("Music")[0];
        configFile = GM_SaveSystem.LoadConfigData();
    }
    public void SettingsSave()
    {
        // The flag is set before writing, so the saved data always carries fileReady as true.
        configFile.fileReady = true;
        GM_SaveSystem.SaveConfigData(configFile);
    }
    /// <summary>
    /// addSus is a step: from 1920x1080 (index 2), +1 gives index 3 and 2560x1440; from index 5, +1
    /// clamps back to 5.
    /// </summary>
    public void SetResolution(int addSus)
    {
        configFile.resolution += addSus;
        configFile.resolution = Mathf.Clamp(configFile.resolution, 0, resolutions.Length - 1);
        Screen.SetResolution(resolutions[configFile.resolution].x, resolutions[configFile.resolution].y, configFile.fullscreen);
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Resolution);
        }
    }
    /// <summary>
    /// Toggles the flag and reapplies the current resolution with it, since Screen.SetResolution
    /// takes both together.
    /// </summary>
    public void SetFullScreen()
    {
        configFile.fullscreen = !configFile.fullscreen;
        Screen.SetResolution(resolutions[configFile.resolution].x, resolutions[configFile.resolution].y, configFile.fullscreen);
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Fullscreen);
        }
    }
    /// <summary>
    /// Builds a label such as 1920x1080 from the configured index.
    /// </summary>
    public string GiveResolution()
    {
        string x = resolutions[configFile.resolution].x.ToString();
        string y = resolutions[configFile.resolution].y.ToString();
        return x + "x" + y;
    }
    /// <summary>
    /// Applies a size from the table without touching configFile, so nothing is saved; res must be
    /// 0..5.
    /// </summary>
    public void SetSpecificScreenSize(bool fullscreen, int res)
    {
        Screen.SetResolution(resolutions[res].x, resolutions[res].y, fullscreen);
    }
    /// <summary>
    /// Each step moves hue by 0.05: 0.30 with addSus 1 becomes 0.35, and Clamp01 stops it at 0 and
    /// 1 rather than wrapping. Listeners are told about hue, saturation and value.
    /// </summary>
    public void SetHue(float addSus)
    {
        configFile.color[0] += addSus * 0.05f;
        configFile.color[0] = Mathf.Clamp01(configFile.color[0]);
        SetColorForAll();
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Hue);
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Saturation);
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Value);
        }
    }
    /// <summary>
    /// Stores the value as given, without a clamp, then applies and notifies like SetHue.
    /// </summary>
    public void SetHueDirectly(float value)
    {
        configFile.color[0] = value;
        SetColorForAll();
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Hue);
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Saturation);
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Value);
        }
    }
    /// <summary>
    /// Steps of 0.025 kept within 0..0.5: 0.49 plus one step is 0.515, which clamps to 0.5.
    /// </summary>
    public void SetSaturation(float addSus)
    {
        configFile.color[1] += addSus * 0.025f;
        configFile.color[1] = Mathf.Clamp(configFile.color[1], 0f, .5f);
        SetColorForAll();
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Saturation);
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Value);
        }
    }
    /// <summary>
    /// Same 0..0.5 range as SetSaturation, applied to an absolute value.
    /// </summary>
    public void SetSaturationDirectly(float value)
    {
        configFile.color[1] = Mathf.Clamp(value, 0, .5f);
        SetColorForAll();
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Saturation);
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Value);
        }
    }
    /// <summary>
    /// Steps of 0.025 kept within 0.5..1, so the color never drops below half brightness: 0.51
    /// minus one step is 0.485, which clamps to 0.5.
    /// </summary>
    public void SetValue(float addSus)
    {
        configFile.color[2] += addSus * 0.025f;
        configFile.color[2] = Mathf.Clamp(configFile.color[2], 0.5f, 1f);
        SetColorForAll();
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Value);
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Saturation);
        }
    }
    public void SetValueDirectly(float value)
    {
        configFile.color[2] = Mathf.Clamp(value, 0.5f, 1f);
        SetColorForAll();
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Value);
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Saturation);
        }
    }
    /// <summary>
    /// Toggles invert mode; SetColorForAll pushes the flag to the material as 1 or 0.
    /// </summary>
    public void SetInverted()
    {
        configFile.invertColor = !configFile.invertColor;
        SetColorForAll();
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Inverted);
        }
    }
    public void SetSpecificInverted(bool inverted)
    {
        configFile.invertColor = inverted;
        SetColorForAll();
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Inverted);
        }
    }
    public Color GetColor()
    {
        return Color.HSVToRGB(configFile.color[0], configFile.color[1], configFile.color[2]);
    }
    public bool GetIfInverted()
    {
        return configFile.invertColor;
    }
    /// <summary>
    /// Finds the pair holding currentTexture as either variant, so callers can pass whichever one
    /// they hold, then returns normal when not inverted and inverted otherwise. Array.Find gives
    /// null when nothing matches, and the texture comes back unchanged.
    /// </summary>
    public Texture GetRightTexture(Texture currentTexture)
    {
        GM_Config_ColorTextures s = System.Array.Find(textureOverrides, ovrides => ovrides.normal == currentTexture || ovrides.inverted == currentTexture);
        if(s != null)
        {
            if (!configFile.invertColor)
            {
                return s.normal;
            }
            return s.inverted;
        }
        return currentTexture;
    }
    /// <summary>
    /// normallyBlack flips the choice: the normal texture is returned when invertColor equals
    /// normallyBlack, the inverted one otherwise. For example, invertColor false with normallyBlack
    /// true returns s.inverted.
    /// </summary>
    public Texture GetRightTexture(Texture currentTexture, bool normallyBlack)
    {
        GM_Config_ColorTextures s = System.Array.Find(textureOverrides, ovrides => ovrides.normal == currentTexture || ovrides.inverted == currentTexture);
        if (s != null)
        {
            if (!configFile.invertColor)
            {
                if (!normallyBlack)
                {
                    return s.normal;
                }
                else
                {
                    return s.inverted;
                }
            }
            else if (normallyBlack)
            {
                return s.normal;
            }
            return s.inverted;
        }
        return currentTexture;
    }
    /// <summary>
    /// Converts the stored HSV to RGB once and hands it to every registered I_ColorSet, then writes
    /// the invert flag and color to the shared material.
    /// </summary>
    private void SetColorForAll()
    {
        Color newColor = Color.HSVToRGB(configFile.color[0], configFile.color[1], configFile.color[2]);
        foreach (I_ColorSet i in colorSets)
        {
            i.SetColor(newColor);
        }
        UI_Material.SetFloat(UI_Color_InvertName, GetIfInverted() ? 1 : 0);
        UI_Material.SetColor(UI_Color_ColorName, new Color(newColor.r, newColor.g, newColor.b));
    }
    /// <summary>
    /// The list keeps duplicates: an object added twice gets SetColor twice and needs two
    /// ExitColorList calls, since Remove drops only the first match.
    /// </summary>
    public void EnterColorList(I_ColorSet self)
    {
        colorSets.Add(self);
    }
    public void ExitColorList(I_ColorSet self)
    {
        colorSets.Remove(self);
    }
    /// <summary>
    /// Volume settings are integer steps 0..10; for example, masterV 9 with addSus 3 becomes 12 and
    /// clamps to 10.
    /// </summary>
    public void SetMasterValue(int addSus)
    {
        configFile.masterV += addSus;
        configFile.masterV = Mathf.Clamp(configFile.masterV, 0, 10);
        AudioLevel("Master", configFile.masterV);
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.AudioMaster);
        }
    }
    public void SetMusicValue(int addSus)
    {
        configFile.musicV += addSus;
        configFile.musicV = Mathf.Clamp(configFile.musicV, 0, 10);
        AudioLevel("Music", configFile.musicV);
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.AudioMusic);
        }
    }
    public void SetSoundValue(int addSus)
    {
        configFile.soundV += addSus;
        configFile.soundV = Mathf.Clamp(configFile.soundV, 0, 10);
        AudioLevel("Sound", configFile.soundV);
        AudioLevel("UI", configFile.soundV); //Used for soundGroup and uiGroup as one.
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.AudioSound);
        }
    }
    public void SetVoiceValue(int addSus)
    {
        configFile.voiceV += addSus;
        configFile.voiceV = Mathf.Clamp(configFile.voiceV, 0, 10);
        AudioLevel("Voice", configFile.voiceV);
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.AudioVoice);
        }
    }
    /// <summary>
    /// Maps step 0..10 linearly onto 0.001..1, then to 20 times the natural log: 10 gives 1 and 0,
    /// 5 gives 0.5005 and about -13.8, 0 gives 0.001 and about -138.2. The 0.001 floor keeps Log
    /// away from zero, where it returns negative infinity. valueName must match an exposed mixer
    /// parameter.
    /// </summary>
    private void AudioLevel(string valueName, int value)
    {
        float newValue = (0.999f / 10f) * value + 0.001f;
        //Nummbers 0-1 needed for the mixer to work.
        mixer.SetFloat(valueName, Mathf.Log(newValue) * 20);
        //Calculation since it's a log scale.
    }
    /// <summary>
    /// Same mapping as AudioLevel but takes a float, so the fractional levels produced during a
    /// fade can be set.
    /// </summary>
    private void AudioLevelFloat(string valueName, float value)
    {
        float newValue = (0.999f / 10f) * value + 0.001f;
        //Nummbers 0-1 needed for the mixer to work.
        mixer.SetFloat(valueName, Mathf.Log(newValue) * 20);
        //Calculation since it's a log scale.
    }
    /// <summary>
    /// Sets music to an absolute step rather than adding one; values outside 0..10 are clamped.
    /// </summary>
    public void SetSpecificMusicValue(int value)
    {
        configFile.musicV = value;
        configFile.musicV = Mathf.Clamp(configFile.musicV, 0, 10);
        AudioLevel("Music", configFile.musicV);
        foreach (I_Language i in languageSets)
        {
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.AudioMusic);
        }
    }
    /// <summary>
    /// Wraps rather than clamps: 11 plus 1 gives 12, which becomes 0, and 0 minus 1 gives -1, which
    /// becomes 11. A step that overshoots by more than one still lands on 0 or 11; for example, 10
    /// plus 3 gives 0.
    /// </summary>
    public void SetLanguage(int addSus)
    {
        configFile.language += addSus;
        configFile.language = configFile.language > availableLanguages ? 0 : configFile.language < 0 ? availableLanguages : configFile.language;
        // Listeners first reload their readable text for the new language, then refresh the
        // displayed language setting.
        foreach (I_Language i in languageSets)
        {
            i.SetReadableLanguage();
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Language);
        }
    }
    /// <summary>
    /// Applies the same wrap to an absolute index, so any value above 11 becomes 0 and any negative
    /// value becomes 11.
    /// </summary>
    public void SetLanguageDirectly(int language)
    {
        configFile.language = language;
        configFile.language = configFile.language > availableLanguages ? 0 : configFile.language < 0 ? availableLanguages : configFile.language;
        foreach (I_Language i in languageSets)
        {
            i.SetReadableLanguage();
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.Language);
        }
    }

    /// <summary>
    /// Objects in this list get a callback from every setter; as with the color list, duplicates
    /// are kept and Remove drops one entry.
    /// </summary>
    public void Enter_LanguageList(I_Language languageDisplay)
    {
        languageSets.Add(languageDisplay);
    }
    public void Exit_LanguageList(I_Language languageDisplay)
    {
        languageSets.Remove(languageDisplay);
    }
    /// <summary>
    /// Indices 6 to 11 are the non-Latin entries of Languages and get a script font; indices 0 to 5
    /// get the fancy or handwritten font chosen by isFancy.
    /// </summary>
    public TMPro.TMP_FontAsset GetRightFontForLanguage(bool isFancy)
    {
        switch (configFile.language)
        {
            case 6:
                return font_Japanese;
            case 7:
                return font_Korean;
            case 8:
                return font_Chinese_Simp;
            case 9:
                return font_chinese_Trad;
            case 10:
                return font_russian;
            case 11:
                return font_russian;
            default:
                return isFancy ? font_Fancy : font_HandWritten;
        }
    }
    /// <summary>
    /// Same split by language index, but the Latin-script languages share font_AllmostAll, with
    /// bold picking the bold asset.
    /// </summary>
    public TMPro.TMP_FontAsset GetRightFont_SpecificLines(bool bold)
    {
        switch (configFile.language)
        {
            case 6:
                return bold? font_Japanese_Bold: font_Japanese;
            case 7:
                return bold ? font_Korean_Bold : font_Korean;
            case 8:
                return bold ? font_Chinese_Simp_Bold : font_Chinese_Simp;
            case 9:
                return bold ? font_chinese_Trad_Bold : font_chinese_Trad;
            case 10:
                return bold ? font_russian_Bold : font_russian;
            case 11:
                return bold ? font_russian_Bold : font_russian;
            default:
                return bold? font_AllmostAll_Bold: font_AllmostAll;
        }
    }
    /// <summary>
    /// Chooses a font from the characters in text instead of from the configured language. Each
    /// UTF-16 char is counted into one script by Unicode block: Hiragana or Katakana for Japanese,
    /// Hangul syllables for Korean, Cyrillic for Russian, CJK Unified Ideographs for Chinese, and
    /// Basic Latin through Latin Extended-B plus Latin Extended Additional for Latin.
    /// </summary>
    public TMPro.TMP_FontAsset GetRightFonf_SpecificText(string text, bool bold)
    {
        int japanesePoints = 0;
        int simplifiedPoints = 0;
        int traditionalPoints = 0;
        int koreanPoints = 0;
        int russianPoints = 0;
        int latinPoints = 0;
        // Spaces, digits and ASCII punctuation fall in 0x0000..0x024F and count as Latin.
        // Characters beyond the Basic Multilingual Plane arrive as surrogate halves, which fall in
        // no range and add nothing.
        foreach (var c in text)
        {
            if ((c >= 0x3040 && c <= 0x309F) || (c >= 0x30A0 && c <= 0x30FF))
                japanesePoints++;
            else if (c >= 0xAC00 && c <= 0xD7AF)
                koreanPoints++;
            else if (c >= 0x0400 && c <= 0x04FF)
                russianPoints++;
            else if (c >= 0x4E00 && c <= 0x9FFF)
            {
                // Ideographs count only toward Chinese, never Japanese. A character in both sets
                // adds one to each count, and one in neither set counts as simplified.
                bool counted = false;
                if (simplifiedChars.Contains(c))
                {
                    simplifiedPoints++;
                    counted = true;
                }
                if (traditionalChars.Contains(c))
                {
                    traditionalPoints++;
                    counted = true;
                }
                if (!counted)
                    simplifiedPoints++;
            }
            else if ((c >= 0x0000 && c <= 0x024F) || (c >= 0x1E00 && c <= 0x1EFF))
                latinPoints++;
        }
        // liver holds the highest of the six counts.
        int liver = System.Math.Max(
            System.Math.Max(
                System.Math.Max(japanesePoints, simplifiedPoints),
                traditionalPoints
            ),
            System.Math.Max(
                System.Math.Max(koreanPoints, russianPoints),
                latinPoints)
        );
        // Zero means no character matched any range, as with an empty string.
        if (liver == 0) return bold ? font_AllmostAll_Bold : font_AllmostAll;
        // Ties go to the first match in this order: Japanese, simplified, traditional, Korean,
        // Russian, Latin. So 3 kana and 3 Latin letters give the Japanese font, and text made only
        // of characters found in both Chinese sets ties and gets the simplified font.
        if (liver == japanesePoints) return bold ? font_Japanese_Bold : font_Japanese;
        if (liver == simplifiedPoints) return bold ? font_Chinese_Simp_Bold : font_Chinese_Simp;
        if (liver == traditionalPoints) return bold ? font_chinese_Trad_Bold : font_chinese_Trad;
        if (liver == koreanPoints) return bold ? font_Korean_Bold : font_Korean;
        if (liver == russianPoints) return bold ? font_russian_Bold : font_russian;
        if (liver == latinPoints) return bold ? font_AllmostAll_Bold : font_AllmostAll;
        return bold ? font_AllmostAll_Bold : font_AllmostAll;
    }
    /// <summary>
    /// Calls GM_PlayerData.instance.SetUseVIpLever, then refreshes listener text and the
    /// UseVIPLever entry; configFile is not changed here.
    /// </summary>
    public void SetDLCLever()
    {
        GM_PlayerData.instance.SetUseVIpLever();
        foreach (I_Language i in languageSets)
        {
            i.SetReadableLanguage();
            i.SetConfigLanguage(GM_ConfigSystem.ConfigurationThing.UseVIPLever);
        }
    }

    //Audio Fading
    private float audioFade_currentVoice = 0;
    private float audioFade_currentSound = 0;
    public void AudioFade_SaveAudioValues()
    {
    }
    /// <summary>
    /// currentFade 0 keeps the saved sound and voice steps, 1 moves both to 0.001, and Mathf.Lerp
    /// clamps the fade to 0..1. For example, soundV 10 at fade 0.5 gives 5.0005, about -13.8 in the
    /// mixer. Music and UI levels are left alone, and configFile does not change.
    /// </summary>
    public void AudioFade_ManualSetAudioValues(float currentFade)
    {
        float mixerBottom = 0.001f;
        float soundLevel = Mathf.Lerp(configFile.soundV, mixerBottom, currentFade);
        float voiceLevel = Mathf.Lerp(configFile.voiceV, mixerBottom, currentFade);
        AudioLevelFloat("Sound", soundLevel);
        AudioLevelFloat("Voice", voiceLevel);
    }
    /// <summary>
    /// Restores the two faded parameters from the stored steps, so the mixer matches configFile
    /// again after a fade.
    /// </summary>
    public void AudioFade_ReturnToNormalAudioValues()
    {
        AudioLevel("Sound", configFile.soundV);
        AudioLevel("Voice", configFile.voiceV);
    }

    //Some developer debug tools
    [ContextMenu("DELETE CONFIG")]
    private void DeleteConfigFile()
    {
        // Runs from the component's context menu in the editor and writes a fresh ConfigFile to
        // storage; screen, mixer and material keep their current settings until they are set
        // again.
        configFile = new ConfigFile();
        GM_SaveSystem.SaveConfigData(configFile);
    }
    /// <summary>
    /// The material is an asset, so changes made while playing in the editor would persist in it;
    /// this writes invert 0 and the captured start color back.
    /// </summary>
    private void OnApplicationQuit()
    {
        UI_Material.SetFloat(UI_Color_InvertName, 0);
        UI_Material.SetColor(UI_Color_ColorName, UI_StartColor);
    }
    #region >>--//*NATIVE DIRECTORY OPENING SYSTEM (i need to open a directory. for my mod importers. make support easier)

    /// <summary>
    /// Windows shell API; on platforms without shell32.dll the call throws when first used.
    /// </summary>
    [DllImport("shell32.dll", EntryPoint = "ShellExecute", CharSet = CharSet.Auto)]
    static extern System.IntPtr ShellExecute(System.IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

    /// <summary>
    /// Opens Application.persistentDataPath in the system file browser through ShellExecute with
    /// the open verb, where 5 is SW_SHOW. Nothing happens if the folder does not exist.
    /// </summary>
    [ContextMenu("AplicationDataDebugFolderWTF")]
    private void OpenApplicationDataFolder()
    {
        string folderPath = Application.persistentDataPath;
        if (System.IO.Directory.Exists(folderPath))
        {
            ShellExecute(System.IntPtr.Zero, "open", folderPath, null, null, 5);
        }
    }

    #endregion
    #region >>--//*SIMPLIFIED/TRADITIONAL DETECTION (using hash sets and darn the game was already loading)

    /// <summary>
    /// Characters checked in GetRightFonf_SpecificText; many also appear in traditionalChars, and
    /// repeated entries in the initializer are ignored because HashSet.Add skips duplicates.
    /// </summary>
    private System.Collections.Generic.HashSet<char> simplifiedChars = new System.Collections.Generic.HashSet<char>()
{
    '的', '一', '是', '在', '不', '了', '有', '和', '人', '这', '中', '大', '为', '上', '个', '国', '我', '以', '要', '他',
    '时', '来', '用', '们', '生', '到', '作', '地', '于', '出', '就', '分', '对', '成', '会', '可', '主', '发', '年',
    '动', '同', '工', '也', '能', '下', '过', '子', '说', '产', '种', '面', '而', '方', '后', '多', '定', '行', '学',
    '法', '所', '民', '得', '经', '十', '三', '之', '进', '道', '还', '等', '体', '度', '事', '与', '关', '新', '理',
    '见', '现', '知', '性', '期', '各', '应', '样', '提', '并', '受', '战', '解', '力', '者', '利', '心', '本', '相',
    '化', '但', '感', '最', '常', '日', '用', '名', '因', '长', '当', '部', '其', '系', '合', '如', '数', '需', '已',
    '成', '所', '而', '及', '这', '那', '你', '好', '吗', '吧', '呢', '啊', '吧', '什', '么', '哪', '谁', '么', '哪',
    '哪', '啦', '呀', '呗', '话', '说', '话', '语', '词', '读', '写', '书', '页', '文', '东', '西', '南', '北', '风',
    '电', '车', '机', '铁', '门', '开', '关', '动', '静', '声', '音', '光', '影', '图', '像', '网', '线', '电', '话',
    '信', '号', '数', '据', '码', '程', '序', '算', '计', '算', '电', '脑', '软', '件', '硬', '件', '爱', '想', '思',
    '情', '意', '梦', '望', '欢', '喜', '乐', '悲', '伤', '哭', '笑', '怒', '怕', '怪', '奇', '惊', '险', '军', '队',
    '战', '争', '武', '器', '兵', '士', '将', '胜', '败', '杀', '死', '生', '活', '死', '亡', '救', '助', '护', '医',
    '院', '药', '病', '体', '康', '健', '命', '血', '肉', '手', '脚', '头', '眼', '耳', '口', '心', '骨', '肉', '身',
    '城', '市', '村', '家', '乡', '楼', '房', '院', '街', '道', '河', '山', '海', '湖', '林', '木', '草', '花', '鸟',
    '鱼', '狗', '猫', '马', '牛', '羊', '鸡', '猪', '龙', '虎', '蛇', '云', '雨', '雪', '风', '雷', '电', '天', '地',
    '空', '星', '月', '日', '年', '时', '分', '秒', '今', '昨', '明', '早', '晚', '午', '夜', '春', '夏', '秋', '冬',
    '冷', '热', '温', '高', '低', '长', '短', '大', '小', '多', '少', '好', '坏', '真', '假', '新', '旧', '美', '丑',
    '红', '蓝', '黄', '绿', '黑', '白', '金', '银', '铜', '铁', '石', '土', '水', '火', '木', '气', '油', '米', '面',
    '茶', '酒', '肉', '菜', '果'
};
    /// <summary>
    /// Checked after simplifiedChars; a character present in both sets counts for both scripts.
    /// </summary>
    private System.Collections.Generic.HashSet<char> traditionalChars = new System.Collections.Generic.HashSet<char>()
{
    '的', '一', '是', '在', '不', '了', '有', '和', '人', '這', '中', '大', '為', '上', '個', '國', '我', '以', '要', '他',
    '時', '來', '用', '們', '生', '到', '作', '地', '於', '出', '就', '分', '對', '成', '會', '可', '主', '發', '年',
    '動', '同', '工', '也', '能', '下', '過', '子', '說', '產', '種', '面', '而', '方', '後', '多', '定', '行', '學',
    '法', '所', '民', '得', '經', '十', '三', '之', '進', '道', '還', '等', '體', '度', '事', '與', '關', '新', '理',
    '見', '現', '知', '性', '期', '各', '應', '樣', '提', '並', '受', '戰', '解', '力', '者', '利', '心', '本', '相',
    '化', '但', '感', '最', '常', '日', '用', '名', '因', '長', '當', '部', '其', '系', '合', '如', '數', '需', '已',
    '成', '所', '而', '及', '那', '你', '好', '嗎', '吧', '呢', '啊', '啦', '呀', '喔', '什', '麼', '誰', '哪', '詞',
    '語', '讀', '寫', '書', '頁', '文', '東', '西', '南', '北', '風', '電', '車', '機', '鐵', '門', '開', '關', '靜',
    '聲', '音', '光', '影', '圖', '像', '網', '線', '話', '信', '號', '數', '據', '碼', '程', '序', '算', '計', '腦',
    '軟', '件', '硬', '愛', '想', '思', '情', '意', '夢', '望', '歡', '喜', '樂', '悲', '傷', '哭', '笑', '怒', '怕',
    '怪', '奇', '驚', '險', '軍', '隊', '戰', '爭', '武', '器', '兵', '士', '將', '勝', '敗', '殺', '死', '生', '活',
    '亡', '救', '助', '護', '醫', '院', '藥', '病', '康', '健', '命', '血', '肉', '手', '腳', '頭', '眼', '耳', '口',
    '骨', '身', '城', '市', '村', '家', '鄉', '樓', '房', '院', '街', '道', '河', '山', '海', '湖', '林', '木', '草',
    '花', '鳥', '魚', '狗', '貓', '馬', '牛', '羊', '雞', '豬', '龍', '虎', '蛇', '雲', '雨', '雪', '雷', '天', '地',
    '空', '星', '月', '年', '分', '秒', '今', '昨', '明', '早', '晚', '午', '夜', '春', '夏', '秋', '冬', '冷', '熱',
    '溫', '高', '低', '短', '小', '少', '壞', '真', '假', '舊', '美', '醜', '紅', '藍', '黃', '綠', '黑', '白', '金',
    '銀', '銅', '鐵', '石', '土', '水', '火', '氣', '油', '米', '麵', '茶', '酒', '菜', '果'
};

    #endregion
}
