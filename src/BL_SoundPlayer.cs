using UnityEngine;

public class BL_SoundPlayer : MonoBehaviour
{
    [SerializeField] private AudioSource sound;
    private void OnTriggerEnter(Collider col)
    {
        // Plays the sound when the trolley enters.
        if(col.transform.tag == "Trolley")
        {
            sound.Play();
            enabled = false;
        }
    }

}
