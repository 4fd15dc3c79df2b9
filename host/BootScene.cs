// The host's part: the objects the boot scene holds, as the engine would create them from the
// scene file, with the inspector's values set. Placeholder mixer, material, fonts and clips.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;

public static class BootScene
{
    public const string Boot = "000_Boot";
    public const string Config = "000_Config";
    public const string Disclaimer = "000_Disclaimer";

    /// <summary>Scene names in build order.</summary>
    public static readonly string[] BuildScenes =
    {
        Boot, Config, Disclaimer, "000_TitleScreen", "000_StageSelection", "000_VipArea",
        "001_DemoThanksForPlaying", "002_EndSelection", "003_Bueno", "003_Stats"
    };

    /// <summary>Stage names, in the order of the save file and of StagesTexts.</summary>
    public static readonly string[] Stages =
    {
        "TheTrolleySolution", "DifferentPov", "NotMyProblem", "OnlyHuman", "Daredevil", "DogAndBone",
        "BrakeLever", "SelfSacrifice", "Mistery", "MeinFuture", "AG", "ANR", "CTaxi", "AC",
        "CatInTheShell", "HG", "KindaYourProblem", "LoopEternal", "MTR", "Philanthropy", "Petlover",
        "QM", "SC", "TPS", "TTC", "TimeKiller", "TrackBuilder", "TrolleyVu", "TrolleyOPoly", "WIT", "Wet", "TTSStage"
    };

    public static string[] Songs = { "Title", "StageSelection", "Stage" };

    /// <summary>The sound master's sounds, by the ids the game plays.</summary>
    public static string[] Sounds =
    {
        "DialogueBeep", "I_Bubble", "I_CardEnter", "I_CardExit", "I_Click", "I_Confirm", "I_Error", "I_GetCard",
        "I_Hover", "I_Link", "I_Select", "Lose", "Stage_Confirm", "Stage_Hoover", "Win"
    };

    /// <summary>Gives the build's scene list and creates the boot scene's objects.</summary>
    public static void Build()
    {
        EngineHost.BuildScenes.AddRange(BuildScenes);
        foreach (string stage in Stages) EngineHost.BuildScenes.Add(stage);
        EngineHost.LoadSceneNow(Boot);

        GameObject config = new GameObject("GM_ConfigSystem");
        config.SetActive(false);
        GM_ConfigSystem configSystem = config.AddComponent<GM_ConfigSystem>();
        EngineHost.SetField(configSystem, "mixer", new AudioMixer("Mixer", "Master", "Music", "Sound", "UI", "Voice"));
        configSystem.UI_Material = new Material((Shader)null) { name = "UI_Material" };
        EngineHost.SetField(configSystem, "textureOverrides", new GM_Config_ColorTextures[0]);
        foreach (string font in new[] { "font_Fancy", "font_HandWritten", "font_AllmostAll", "font_Japanese", "font_Korean",
            "font_Chinese_Simp", "font_chinese_Trad", "font_russian", "font_ukranian", "font_AllmostAll_Bold",
            "font_Japanese_Bold", "font_Korean_Bold", "font_Chinese_Simp_Bold", "font_chinese_Trad_Bold",
            "font_russian_Bold", "font_ukranian_Bold" })
        {
            EngineHost.SetField(configSystem, font, ScriptableObject.CreateInstance<TMP_FontAsset>().Named(font));
        }
        config.SetActive(true);

        GameObject loader = new GameObject("GM_SceneLoader");
        loader.SetActive(false);
        StageLoadInfo[] stages = new StageLoadInfo[Stages.Length];
        for (int i = 0; i < stages.Length; i++)
        {
            stages[i] = new StageLoadInfo { stageName = Stages[i] };
            // Each stage opens the next one, whatever the player chose.
            string next = Stages[(i + 1) % Stages.Length];
            stages[i].inaction_Unlocks = next;
            stages[i].action_Unlocks = next;
        }
        EngineHost.SetField(loader.AddComponent<GM_SceneLoader>(), "stages", stages);
        loader.SetActive(true);

        new GameObject("GM_GameDirector").AddComponent<GM_GameDirector>();
        new GameObject("GM_ControlManager").AddComponent<GM_ControlManager>();
        new GameObject("GM_PauseR").AddComponent<GM_PauseR>();
        new GameObject("Steam_AchivementManager").AddComponent<Steam_AchivementManager>();

        GameObject playerData = new GameObject("GM_PlayerData");
        playerData.SetActive(false);
        GameObject points = new GameObject("GrayPoints", typeof(RectTransform));
        points.transform.SetParent(playerData.transform);
        PlayerData_GrayPointsManager grayPoints = points.AddComponent<PlayerData_GrayPointsManager>();
        EngineHost.SetField(grayPoints, "pointsImage", points.AddComponent<UnityEngine.UI.Image>());
        GameObject pointsText = new GameObject("Text", typeof(RectTransform));
        pointsText.transform.SetParent(points.transform);
        EngineHost.SetField(grayPoints, "pointsText", pointsText.AddComponent<TextMeshProUGUI>());
        EngineHost.SetField(playerData.AddComponent<GM_PlayerData>(), "grayPoints", grayPoints);
        playerData.SetActive(true);

        GameObject cardBase = new GameObject("GM_PhillomonDataBase");
        cardBase.SetActive(false);
        PhilomonCardData[] cards = new PhilomonCardData[20];
        for (int i = 0; i < cards.Length; i++)
        {
            // Nine header rows, then a row per language: name, current, two quote lines, attack/defence.
            string rows = string.Join("\n", Enumerable.Range(0, 9 + 12)
                .Select(r => r < 9 ? r.ToString() : (r - 9) + "$Card " + (i + 1) + "$Current$Quote$Author$0/0"));
            cards[i] = new PhilomonCardData { portrait = new Sprite(), information = new TextAsset(rows) };
        }
        EngineHost.SetField(cardBase.AddComponent<GM_PhillomonDataBase>(), "cards", cards);
        cardBase.SetActive(true);

        new GameObject("SteamManager").AddComponent<SteamManager>();
        new GameObject("Steam_LeaderboardManager").AddComponent<Steam_LeaderboardManager>();
        new GameObject("Steam_Leaderboard_GlobalDesitions_Manager").AddComponent<Steam_Leaderboard_GlobalDesitions_Manager>();
        new GameObject("DLC_CheckForDLC").AddComponent<DLC_CheckForDLC>();

        GameObject sounds = new GameObject("Sound_SoundPlayer");
        sounds.SetActive(false);
        Sound_SoundPlayer soundPlayer = sounds.AddComponent<Sound_SoundPlayer>();
        GMAudios[] audios = new GMAudios[Sounds.Length];
        for (int i = 0; i < audios.Length; i++)
        {
            audios[i] = new GMAudios
            {
                id = Sounds[i],
                volume = 1f,
                type = Sounds[i].StartsWith("I_") ? Sound_SoundPlayer.SoundType.UI : Sound_SoundPlayer.SoundType.Sound,
                clip = new[] { AudioClip.Create(Sounds[i], 44100, 1, 44100, false) }
            };
        }
        EngineHost.SetField(soundPlayer, "useAsSoundMaster", true);
        EngineHost.SetField(soundPlayer, "audios", audios);
        sounds.SetActive(true);

        GameObject music = new GameObject("GM_MusicMaster");
        music.SetActive(false);
        MusicHolder[] songs = new MusicHolder[Songs.Length];
        for (int i = 0; i < songs.Length; i++)
        {
            songs[i] = new MusicHolder
            {
                songName = Songs[i],
                songIntro = AudioClip.Create(Songs[i] + "_Intro", 44100 * 4, 2, 44100, false),
                songLoop = AudioClip.Create(Songs[i] + "_Loop", 44100 * 30, 2, 44100, false)
            };
        }
        EngineHost.SetField(music.AddComponent<GM_MusicMaster>(), "allSongs", songs);
        music.SetActive(true);

        GameObject boot = new GameObject("Boot_LoadStartScene");
        boot.SetActive(false);
        Boot_LoadStartScene bootLoader = boot.AddComponent<Boot_LoadStartScene>();
        EngineHost.SetField(bootLoader, "configScene", Config);
        EngineHost.SetField(bootLoader, "disclamerScene", Disclaimer);
        boot.SetActive(true);
    }

    private static T Named<T>(this T asset, string name) where T : Object
    {
        asset.name = name;
        return asset;
    }
}
