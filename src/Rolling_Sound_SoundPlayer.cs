/*
 * Builds one AudioSource per configured entry in Start, then routes it to a mixer group from
 * GM_ConfigSystem. Sounds are played, stopped and faded by string id. A player marked as sound
 * master becomes the persistent instance, and a later master destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class Sound_SoundPlayer : MonoBehaviour
{
    /// <summary>
    /// Set only by a player with useAsSoundMaster enabled. Other players never touch it.
    /// </summary>
    public static Sound_SoundPlayer instance;
    public enum SoundType
    {
        Sound = 0,
        Voice = 1,
        Music = 2,
        UI = 3,
    }

    [SerializeField] private bool useAsSoundMaster;

    [Space(20)]
    [SerializeField] private GMAudios[] audios;

    [SerializeField] private float minDistanceOverride = 20;

    private string savedClipName;
    private string savedDuration;

    /// <summary>
    /// A non-master player returns early here, so it is neither registered nor destroyed.
    /// </summary>
    private void Awake()
    {
        if(useAsSoundMaster == false)
        {
            return;
        }

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Reads GM_ConfigSystem.instance, so that instance must exist before this Start runs. Every
    /// source is added to this same GameObject.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < audios.Length; i++)
        {
            audios[i].source = gameObject.AddComponent<AudioSource>();

            audios[i].source.loop = audios[i].isLoop;
            audios[i].source.volume = audios[i].volume;
            // An isTD entry plays fully 3D; any other entry plays fully 2D.
            audios[i].source.spatialBlend = audios[i].isTD == false ? 0 : 1;
            audios[i].source.playOnAwake = false;
            // Reverb zone mix is 1 unless the entry is marked notReverb.
            audios[i].source.reverbZoneMix = audios[i].notReverb == false ? 1 : 0;

            if(audios[i].isTD)
            {
                audios[i].source.minDistance = minDistanceOverride;
            }

            switch (audios[i].type)
            {
                case SoundType.Sound:
                    audios[i].source.outputAudioMixerGroup = GM_ConfigSystem.instance.soundGroup;
                    break;
                case SoundType.Voice:
                    audios[i].source.outputAudioMixerGroup = GM_ConfigSystem.instance.voiceGroup;
                    break;
                case SoundType.Music:
                    audios[i].source.outputAudioMixerGroup = GM_ConfigSystem.instance.musicGroup;
                    break;
                case SoundType.UI:
                    audios[i].source.outputAudioMixerGroup = GM_ConfigSystem.instance.uiGroup;
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the first entry whose id matches. Each call picks a random clip from its array. An
    /// unknown id, or a call made before Start has built the sources, does nothing.
    /// </summary>
    public void Play(string audio)
    {
        GMAudios foundAudio = System.Array.Find(audios, c => c.id == audio);
        if (foundAudio == null) { return; }
        if (foundAudio.source == null) { return; }

        foundAudio.source.clip = foundAudio.clip[Random.Range(0, foundAudio.clip.Length)];
        foundAudio.source.Play();
    }

    public void Stop(string audio)
    {
        GMAudios foundAudio = System.Array.Find(audios, c => c.id == audio);
        if (foundAudio == null) { return; }

        foundAudio.source.Stop();
    }

    //AUDIO SPECIFIC STUFF VVVVVVVVVVVVVVVVVVVVVVVVVVVVV

    public void FadeIn(string audio, float fadeDuration)
    {
        GMAudios foundAudio = System.Array.Find(audios, c => c.id == audio);
        if (foundAudio == null) { return; }

        foundAudio.source.clip = foundAudio.clip[Random.Range(0, foundAudio.clip.Length)];
        // Starts silent, then fades up to the entry's configured volume.
        foundAudio.source.volume = 0;
        foundAudio.source.Play();

        StartCoroutine(Tool_FadeInOut(foundAudio.source, fadeDuration, foundAudio.volume));
    }

    public void FadeOut(string audio, float fadeDuration)
    {
        GMAudios foundAudio = System.Array.Find(audios, c => c.id == audio);
        if (foundAudio == null) { return; }

        // Fades only a source that is playing. An idle one is left alone.
        if(foundAudio.source.isPlaying == false)
        {
            return;
        }

        savedClipName = audio;

        StartCoroutine(Tool_FadeInOut(foundAudio.source, fadeDuration, 0));
    }

    public void StopAll()
    {
        foreach(var sound in audios)
        {
            sound.source.Stop();
        }
    }

    /// <summary>
    /// Changes only 3D entries. 2D sources ignore minDistance.
    /// </summary>
    public void ChangeDistanceOverride(float distanceOverride)
    {
        foreach (var sound in audios)
        {
            if(sound.isTD)
            {
                sound.source.minDistance = distanceOverride;
            }
        }
    }

    //AUDIO SPECIFIC STUFF ^^^^^^^^^^^^^^^^^^^^^^^^^^^^^

    //Tool
    private IEnumerator Tool_FadeInOut(AudioSource audioSource, float duration, float target)
    {
        // Fades from whatever the volume is now. A duration of 0 or less skips the loop and sets
        // the target directly.
        float startVolume = audioSource.volume;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(startVolume, target, elapsedTime / duration);
            yield return null;
        }

        audioSource.volume = target;

        // A fade to zero also stops the source, so the next play starts from the beginning.
        if (target == 0)
        {
            audioSource.Stop();
        }
    }

    /// <summary>
    /// Returns null for an unknown id. Before Start it returns the entry's still-empty source.
    /// </summary>
    public AudioSource GetAudioSourve(string audio)
    {
        GMAudios foundAudio = System.Array.Find(audios, c => c.id == audio);
        if (foundAudio == null)
        {
            return null;
        }

        return foundAudio.source;
    }
}

/// <summary>
/// One sound entry in the inspector. Volume ranges from 0.01 to 1. source is filled in by Start.
/// </summary>
[System.Serializable]
public class GMAudios
{
    public string id;
    public Sound_SoundPlayer.SoundType type;
    public bool isLoop;
    public bool isTD;
    public bool notReverb;
    [Range(.01f, 1)] public float volume;

    public AudioClip[] clip;

    [HideInInspector] public AudioSource source;
}
