/*
 * Gives a victim a 3D looping voice. Start adds and configures its own AudioSource and picks a
 * personality: the one whose name matches forcePersonality, or else a random one. StartVoice and
 * StopVoice play or stop the scared loop, with volume fades run as coroutines. DeathScream swaps
 * in the death clip and plays it once. muteThisOne silences the start and stop calls but not the
 * death scream.
 */
using System.Collections;
using UnityEngine;

public class Humna_Voices : MonoBehaviour
{
    [SerializeField] bool muteThisOne;
    [SerializeField] float minDistance = 20f;
    [Space(20)]
    /// <summary>THIS SHOULD NOT GET ACTIVATED BY DEFAULT -- ONLY FOR PICS AND EDITION</summary>
    [SerializeField] string forcePersonality = "";

    [Space(10)]
    int personality;
    [SerializeField] Human_VoicesPersonalities[] personalities;
    AudioSource voice;
    float maxVolume = 0.7f;
    float volumeSpeed = 1.25f;

    void Start()
    {
        voice = gameObject.AddComponent<AudioSource>();
        voice.volume = 0f;
        voice.minDistance = minDistance;
        voice.spatialBlend = 1f;
        voice.loop = true;
        voice.playOnAwake = false;
        voice.outputAudioMixerGroup = GM_ConfigSystem.instance.voiceGroup;

        // When no entry's name equals forcePersonality, Array.Find returns null and a random index
        // is used instead.
        Human_VoicesPersonalities manualPerson = System.Array.Find(personalities, person => person.name == forcePersonality);
        if(manualPerson == null)
        {
            personality = Random.Range(0, personalities.Length);
            personality = personality < 0 ? 0 : personality;
        } 
        else
        {
            personality = System.Array.IndexOf<Human_VoicesPersonalities>(personalities, manualPerson);
        }

        voice.clip = personalities[personality].scared;
    }

    public void StartVoice()
    {
        if (muteThisOne) { return; }

        float[] whereToPutItout = { 0.00f, 0.25f, 0.500f, 0.750f };
        // Starting at one of four offsets (0, 0.25, 0.5 or 0.75 s into the clip) keeps several
        // voices from playing in unison.
        voice.time = whereToPutItout[Random.Range(0, whereToPutItout.Length)];
        voice.Play();

        StartCoroutine(VolumeUp());
    }

    public void StopVoice()
    {
        if (muteThisOne) { return; }

        voice.Stop();
        StartCoroutine(VolumeDown());
    }

    /// <summary>At it's own speed</summary>
    public void DeathScream()
    {
        voice.Stop();
        // Looping is turned off so the death clip plays once; the volume stays wherever the fades
        // last left it.
        voice.loop = false;
        voice.clip = personalities[personality].death;
        voice.Play();
    }

    IEnumerator VolumeUp()
    {
        // From silence at 1.25 per second, the loop ends near 0.665 (95% of 0.7) after about 0.53
        // s, and then the volume is set to exactly 0.7.
        while (voice.volume < maxVolume * 0.95f)
        {
            voice.volume += Time.deltaTime * volumeSpeed;
            yield return null;
        }
        voice.volume = maxVolume;
    }

    IEnumerator VolumeDown()
    {
        while (voice.volume > maxVolume * 0.10f)
        {
            // Falls three times faster, at 3.75 per second, so 0.7 drops below 0.07 in about 0.17
            // s before being set to 0.
            voice.volume -= Time.deltaTime * volumeSpeed * 3;
            yield return null;
        }
        voice.volume = 0;
    }

    public void TurnOffVoices()
    {
        voice.Stop();
    }
}

[System.Serializable]
public class Human_VoicesPersonalities
{
    /// <summary>
    /// Matched against forcePersonality; scared is the looping clip and death the one-shot clip.
    /// </summary>
    public string name;
    public AudioClip scared;
    public AudioClip death;
}
