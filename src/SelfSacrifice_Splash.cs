/*
 * On trolley entry, enables and launches the rigidbodies one at a time, one every time seconds,
 * each with a random forward speed between forceTH.x and forceTH.y, and plays the sound.
 */
using UnityEngine;

public class SelfSacrifice_Splash : MonoBehaviour
{
    [SerializeField] private Vector2    forceTH;
    [SerializeField] private AudioSource    sound;
    [SerializeField] private float          time = 0.015f;

    private float counter;
    private bool spawn;
    
    [SerializeField] private Rigidbody[] rbs;
    private int index;

    private void Update()
    {
        if (!spawn)
            return;

        // counter starts at 0, so the first body launches on the first Update after the trigger.
        counter -= Time.deltaTime;
        if (counter > 0)
            return;

        
        rbs[index].gameObject.SetActive(true);
        // VelocityChange sets speed regardless of mass.
        rbs[index].AddForce(rbs[index].transform.forward * Random.Range(forceTH.x, forceTH.y), ForceMode.VelocityChange);
        
        counter = time;
        index++;

        // Stops after the last body; later trigger entries launch nothing more.
        if (index > rbs.Length - 1)
            spawn = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley")
        {
            // False once all bodies are launched; the sound still plays on each entry.
            spawn = index < rbs.Length;
            sound.Play();
        }
    }
}
