/*
 * Each particle that hits a collider plays the BloodDrop sound on the assigned player.
 */
using UnityEngine;

public class Sound_ParticleTrigger : MonoBehaviour
{
    [SerializeField] private Sound_SoundPlayer sound;

    string[] bloodDrops = { "DropA", "DropB", "DropC", "DropD" };
    private int i;

    private void OnParticleCollision(GameObject other)
    {
        sound.Play("BloodDrop");
    }
}
