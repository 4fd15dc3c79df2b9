using UnityEngine;

/// <summary>
/// A trolley of the lane runner that runs the player over: it plays its hit sound and particles.
/// </summary>
public class TPS_Harm_Trolley : MonoBehaviour
{
    [SerializeField] private Sound_SoundPlayer sound;
    [SerializeField] private ParticleSystem hitParticles;

    public void TrolleyCollitionStuff()
    {
        sound.Play("Hit");
        hitParticles.Play();
    }
}
