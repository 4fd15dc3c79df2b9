/*
 * Lets an animation event or other caller play a sound by id through the assigned
 * Sound_SoundPlayer.
 */
using UnityEngine;

public class Sound_AnimationBridge : MonoBehaviour
{
    [SerializeField] private Sound_SoundPlayer soundo;

    public void Play(string sound)
    {
        soundo.Play(sound);
    }
}
