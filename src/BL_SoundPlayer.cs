using UnityEngine;

public class BL_SoundPlayer : MonoBehaviour
{
    [SerializeField] private AudioSource sound;
    private void OnTriggerEnter(Collider col)
    {
        // Plays the sound the first time the trolley enters; trigger callbacks reach a disabled
        // component too.
        if(col.transform.tag == "Trolley" && enabled)
        {
            sound.Play();
            enabled = false;
        }
    }

}
