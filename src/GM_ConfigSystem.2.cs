using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;

// Configuration Serializable class
[System.Serializable]
public class ConfigFile
{
    public bool fileReady;
    public int resolution;
    public bool fullscreen;
    public int masterV;
    public int musicV;
    public int soundV;
    public int voiceV;
    public float[] color;
    public int language;
    public bool invertColor;

    //Default config variables values
    public ConfigFile()
    {
        fileReady = false;
        // Resolution is an index handled by GiveResolution, not a pixel size.
        resolution = 2;
        fullscreen = true;
        masterV = 10;
        musicV = 10;
        soundV = 10;
        voiceV = 10;
        // Hue, saturation and value stored in that order, which the Hue, Saturation and Value
        // cases read as color[0], [1] and [2].
        color = new float[3] { .00f, .00f, .90f };
        invertColor = false;
        language = 0;
    }
}

//GM_Config Texture thing
[System.Serializable]
public class GM_Config_ColorTextures
{
    public Texture normal;
    public Texture inverted;
}

/// <summary>
/// Script master to get the text thing that requires language <br />
/// Has methods for different information, use them to pass it to GDGTextCore
/// </summary>
public class GM_LanguageTextFeeder
{
    #region Paths
    static private string menuTextPath = "Language/MenuTexts/MenuTexts";
    static private string menuCreditsPath = "Language/MenuTexts/CreditsTexts";
    static private string configurationTextPath = "Language/ConfigTexts/ConfigTexts";
    static private string stagesTextPath = "Language/StagesTexts/StagesTexts";
    static private string leverLanguages = "Language/Lever/Lever_Languages";
    #endregion

    /// <summary>
    /// Returns a given stage description in the current language
    /// </summary>
    /// <param name="textAsset">The stage description</param>
    /// <returns></returns>
    static public string[] GetStageDescription(TextAsset textAsset)
    {
        //The 9 is because the first 9 lines of the StagesTexts are useless for this
        string[] splitterLine = textAsset.text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        //Actual splitter
        //(+1) because the first section of text is the firts data number, not useful for this
        string[] source = splitterLine[9 + indexLang].Split('$');
        // Cell 0 holds the row's leading number and is dropped. For "3$a$b" the result is
        // {"a","b"}. A row with no '$' produces an empty array.
        string[] text = new string[source.Length - 1];

        System.Array.Copy(source, 1, text, 0, text.Length);

        return text;
    }

    /// <summary>
    /// Returns the title of the movement in the spanshot, within the right lever.
    /// </summary>
    /// <returns></returns>
    static public string GetRightLeverLanguage()
    {
        TextAsset a = (TextAsset)Resources.Load(leverLanguages);
        string[] splitterLine = a.text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        //Actual splitter
        string source = splitterLine[0].Split('$')[indexLang + 1];
        return source;
    }
    static public string GetRightLeverLanguage(TextAsset text)
    {        
        string[] splitterLine = text.text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        //Actual splitter
        string source = splitterLine[0].Split('$')[indexLang + 1];
        return source;
    }

    /// <summary>
    /// Returns the line of a menu text line language correspondive
    /// </summary>
    /// <param name="menuLine">Line Number</param>
    /// <returns></returns>
    static public string GetMenuText(int menuLine)
    {
        string[] splitterLine = ((TextAsset)Resources.Load(menuTextPath)).text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        //Actual splitter
        string source = splitterLine[menuLine-1].Split('$')[indexLang+1];
        return source;
    }

    static public string GetCreditsText(int menuLine)
    {
        string[] splitterLine = ((TextAsset)Resources.Load(menuCreditsPath)).text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        //Actual splitter
        string source = splitterLine[menuLine - 1].Split('$')[indexLang + 1];
        return source;
    }

    /// <summary>
    /// Returns the line of a menu text line language correspondive (Given TextAsset)
    /// </summary>
    /// <param name="menuLine"></param>
    /// <param name="text"></param>
    /// <returns></returns>
    static public string GetMenuText(int menuLine, TextAsset text)
    {
        string[] splitterLine = text.text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        //Actual splitter
        string source = splitterLine[menuLine-1].Split('$')[indexLang+1];
        return source;
    }

    static public string GetRightStageTitle(int stage)
    {
        string[] splitterLine = ((TextAsset)Resources.Load(stagesTextPath)).text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        //Actual splitter
        //stage found as is
        string source = splitterLine[stage].Split('$')[indexLang+1];
        return source;
    }
    static public string GetRightSettedLanguageText(GM_ConfigSystem.ConfigurationThing configThing)
    {
        // Each setting that has words uses a block of rows starting at offset mod. lineToActivate
        // picks the row inside that block. For example, Inverted with invertColor true reads row
        // 2+1=3.
        string[] splitterLine = ((TextAsset)Resources.Load(configurationTextPath)).text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;
        int mod = 0;
        int lineToActivate = 0;

        string source = "";
        switch (configThing)
        {
            case GM_ConfigSystem.ConfigurationThing.Resolution:
                // Numeric settings and resolution return their value directly and never read the
                // text file.
                source = GM_ConfigSystem.instance.GiveResolution();
                return source;

            case GM_ConfigSystem.ConfigurationThing.Fullscreen:
                // Row 0 is the text for fullscreen on and row 1 for windowed.
                lineToActivate = GM_ConfigSystem.instance.configFile.fullscreen ? 0 : 1;
                mod = 0;
                break;

            case GM_ConfigSystem.ConfigurationThing.AudioMaster:
                source = GM_ConfigSystem.instance.configFile.masterV.ToString();
                //In this particular case, we don't have any text, just a number
                return source;

            case GM_ConfigSystem.ConfigurationThing.AudioMusic:
                source = GM_ConfigSystem.instance.configFile.musicV.ToString();
                return source;

            case GM_ConfigSystem.ConfigurationThing.AudioSound:
                source = GM_ConfigSystem.instance.configFile.soundV.ToString();
                return source;

            case GM_ConfigSystem.ConfigurationThing.AudioVoice:
                source = GM_ConfigSystem.instance.configFile.voiceV.ToString();
                return source;

            case GM_ConfigSystem.ConfigurationThing.Language:
                // Language always reads row 19 and shows it in the current language.
                lineToActivate = 0; mod = 19;
                break;
                
            case GM_ConfigSystem.ConfigurationThing.Hue:
                // The float goes through ToString with the current culture, so the decimal
                // separator may be a comma on some systems.
                source = GM_ConfigSystem.instance.configFile.color[0].ToString();
                return source;

            case GM_ConfigSystem.ConfigurationThing.Saturation:
                source = GM_ConfigSystem.instance.configFile.color[1].ToString();
                return source;

            case GM_ConfigSystem.ConfigurationThing.Value:
                source = GM_ConfigSystem.instance.configFile.color[2].ToString();
                return source;

            case GM_ConfigSystem.ConfigurationThing.Inverted:
                lineToActivate = GM_ConfigSystem.instance.configFile.invertColor ? 1 : 0;
                mod = 2;
                break;

            case GM_ConfigSystem.ConfigurationThing.UseVIPLever:
                lineToActivate = GM_PlayerData.instance.GetUseVIPLeverState();
                mod = 5;
                break;
        }

        //Convert != modifier into an actual line count
        mod += lineToActivate;

        //Actual splitter
        source = splitterLine[mod].Split('$')[indexLang+1];
        return source;
    }

    static public string[] GetTextOfPopUpMenu(TextAsset text)
    {
        //The 9 is because the first 9 lines of the PopUpMenuTexts are useless for this
        string[] splitterLine = text.text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        //Actual splitter
        //(+1) because the first section of text is the firts data number, not useful for this
        string[] source = splitterLine[9+indexLang].Split('$');
        string[] text2 = new string[source.Length - 1];

        System.Array.Copy(source, 1, text2, 0, text2.Length);

        return text2;
    }
    static public string[] GetCardDescriptions(TextAsset textAsset)
    {
        //The 9 is because the first 9 lines of the HelpDescTexts are useless for this
        string[] splitterLine = textAsset.text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        //Actual splitter
        //(+1) because the first section of text is the firts data number, not useful for this
        string[] source = splitterLine[9+indexLang].Split('$');
        string[] text = new string[source.Length - 1];

        System.Array.Copy(source, 1, text, 0, text.Length);

        return text;
    }

    /// <summary>
    /// Returns a string with 4 strings, the first one is the title, the second is the name of the user, the third is the tweet with a new line between sections and the final one is the file directory of the file
    /// </summary>
    /// <param name="textAsset">The tuit</param>
    /// <returns></returns>
    static public string[] GetTuitAndUser(TextAsset textAsset)
    {
        #region Preparing splitter
        //To separate every line
        //Name, user, imageDirectory, start of tweet (checking the following line till then)
        string[] splitterLine = textAsset.text.Split('\n');
        // The first three lines hold name, user and image directory in cell 1 of each. Language
        // rows start at line 6.
        string name = splitterLine[0].Split('$')[1];
        string user = splitterLine[1].Split('$')[1];
        string directory = splitterLine[2].Split('$')[1];
        string text = string.Empty;

        //Getting the language
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        //Actual splitter
        //(6+lang)+1 because the first section of text is the firts data number, not useful for this (+1) because of the end line separator
        string[] source = splitterLine[6 + indexLang].Split('$');
        string[] finalText = new string[source.Length - 1];

        System.Array.Copy(source, 1, finalText, 0, finalText.Length);

        //Getting the tweet
        for (int i = 0; i < finalText.Length; i++)
        {
            if (i != 0) 
            { 
                // Sections of the tweet are joined with a blank line between them, giving two
                // newlines per section.
                text += "\n";
                text += "\n";
            }
            text += finalText[i];
        }
        #endregion

        // The order is name, user, text, directory. The XML summary lists text before directory
        // differently.
        return new string[4] { name, user, text, directory };
    }
    static public string GetControversialTweet(TextAsset textAsset)
    {
        string[] splitterLine = textAsset.text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;

        // Here the language index is the line itself, with no header rows. Only cell 1 is used.
        string finalText = splitterLine[indexLang].Split('$')[1];
        // The text is percent-escaped so it can go into a URL query.
        return UnityWebRequest.EscapeURL(finalText);
    }

    /// <summary>
    /// For specific item texts, like AFK and Control
    /// </summary>
    /// <param name="textAsset"></param>
    /// <returns></returns>
    static public string[] GetLevelSpecificItemDescriptions(TextAsset textAsset)
    {
        string[] splitter = textAsset.text.Split('\n');
        int indexLang = GM_ConfigSystem.instance.configFile.language;
        
        // The row is chosen directly by language index, and its first cell is dropped as in the
        // other readers.
        string[] source = splitter[indexLang].Split('$');
        //Removing the first one
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(source, 1));
    }
}

public class GM_MusicMaster : MonoBehaviour
{
    #region Enums
    private enum FadeStates { Idle, FadeIn, PlayIntro, PlayLoop, FadeOut, ChangeSong, FadeForever, Silent}
    #endregion

    #region Variables
    public static GM_MusicMaster instance;

    private FadeStates fadeState;

    private AudioSource source;

    private MusicHolder currentSong;
    [SerializeField] private MusicHolder[] allSongs;

    //Valores fijos
    private float fadeSpeed = 0.35f;
    private float maxMusicVolume = 0.35f;

    //Pausado
    private bool paused;
    #endregion

    private void Awake()
    {
        // Only the first instance survives scene loads. Later copies are destroyed, so music keeps
        // playing across scenes.
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            source = gameObject.AddComponent<AudioSource>();
            // This reads GM_ConfigSystem.instance in Awake, so that instance must already exist
            // when this object wakes.
            source.outputAudioMixerGroup = GM_ConfigSystem.instance.musicGroup;
            // Starting at 0 lets the first FadeIn ramp up from silence.
            source.volume = 0f;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SetSong(string songToPlay)
    {
        // Array.Find returns null when no song has this name. That null then goes into
        // currentSong, and ChangeSong would dereference it.
        MusicHolder heldSong = Array.Find(allSongs, (song) => song.songName == songToPlay);
        // Asking for the song already chosen is ignored, so the track is not restarted. This
        // compares references, so it only matches the same entry in allSongs.
        if(heldSong == currentSong)
        {
            return;
        }

        currentSong = heldSong;
        // Every change fades the current track down first. If the volume is already 0, as on the
        // first call, the fade ends on the first frame.
        fadeState = FadeStates.FadeOut;
    }
    public void FadeSongForever()
    {
        fadeState = FadeStates.FadeForever;
        currentSong = null;
    }
    /// <summary>
    /// Cuts the music at once with no fade and leaves the machine Silent until SetSong is called.
    /// </summary>
    public void StopSong()
    {
        fadeState = FadeStates.Silent;
        currentSong = null;

        source.volume = 0f;
        source.Stop();
    }

    public void PurgeSong()
    {
        source.clip= null;
    }

    #region Pausado
    public void Pauser(bool pause)
    {
        paused = pause;
        
        if (paused)
        {
            source.Pause();
        }
        else
        {
            source.UnPause();
        }
    }
    #endregion


    private void Update()
    {
        MusicMachine();
    }

    private void MusicMachine()
    {
        if (paused)
        {
            return;
        }

        switch (fadeState)
        {
            case FadeStates.PlayIntro:
                // The intro has loop off, so isPlaying turns false once it ends. The loop clip
                // then starts from its beginning, with loop on so it repeats.
                if (source.isPlaying == false)
                {
                    source.loop = true;
                    source.clip = currentSong.songLoop;
                    source.Play();

                    fadeState = FadeStates.PlayLoop;
                }
                break;

            case FadeStates.FadeIn:
                if (Fader(maxMusicVolume))
                {
                    fadeState = FadeStates.PlayIntro;
                }
                break;

            case FadeStates.FadeOut:
                if (Fader(0f))
                {
                    fadeState = FadeStates.ChangeSong;
                }
                break;
            case FadeStates.FadeForever:
                // This fades at 3 per second instead of fadeSpeed, so 0.35 reaches 0 in about 0.12
                // s. After that the source is stopped and the machine stays Silent.
                if (FaderForeverer(3f))
                {
                    source.Stop();
                    fadeState = FadeStates.Silent;
                }
                break;

            //Cambiamos porque ya se ha ido la anterior y estamos en posición
            //Ponemos la canción y waka waka
            case FadeStates.ChangeSong:
                // Loop stays off for the intro so that isPlaying can report its end in PlayIntro.
                source.loop = false;
                source.clip = currentSong.songIntro;
                source.Play();

                fadeState = FadeStates.FadeIn;
                break;

        }
    }

    private bool Fader(float target)
    {
        float v = source.volume;

        // unscaledDeltaTime keeps fades running when Time.timeScale is 0, for example in a paused
        // game. At 0.35 per second, going from 0.35 down to 0 takes about one second.
        v = Mathf.MoveTowards(v, target, fadeSpeed * Time.unscaledDeltaTime);
        source.volume = v;

        // Comparing floats with == is fine here because MoveTowards returns target exactly once it
        // is within one step of it.
        return v == target;
    }
    private bool FaderForeverer(float speed)
    {
        float v = source.volume;

        v = Mathf.MoveTowards(v, 0f, speed * Time.unscaledDeltaTime);
        source.volume = v;

        return v == 0f;
    }

    #region Level Sound Effects
    public string[] GetAllMusicTracksNames()
    {
        string[] returnable = new string[allSongs.Length];

        for (int i = 0; i < returnable.Length; i++)
        {
            returnable[i] = allSongs[i].songName;
        }
        return returnable;
    }
    #endregion
}

[System.Serializable]
public class MusicHolder
{
    public string songName;
    public AudioClip songIntro;
    public AudioClip songLoop;
}

[System.Serializable]
public class PhilomonCardData
{
    public Sprite portrait;
    public TextAsset information;
}
