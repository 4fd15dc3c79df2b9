/*
 * When an object tagged Trolley enters this trigger, plays the configured sound id on the assigned
 * player.
 */
using UnityEngine;

public class Sound_PlayExternalSoundTrigger : MonoBehaviour
{
    [SerializeField] private Sound_SoundPlayer soundPlayer;
    [SerializeField] private string audioClip;

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley")
        {
            soundPlayer.Play(audioClip);
        }
    }
}
