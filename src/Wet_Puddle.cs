/*
 * Splashes a set of rigidbodies out of a puddle when the trolley enters, and puts them back on
 * RestartPudle. Start records each body's starting pose. Entry sets spawn, and Update then
 * activates one body every `time` seconds and pushes it along its forward axis. Each push is a
 * random velocity change between forceTH.x and forceTH.y, and spawning stops after the last body.
 */
using UnityEngine;

public class Wet_Puddle : MonoBehaviour
{
    [SerializeField]
    private AudioSource sound;

    [SerializeField]
    private Vector2 forceTH = new Vector2(3,10);

    [SerializeField]
    private float time = 0.015f;

    private float counter;

    private bool spawn;

    [SerializeField]
    private Rigidbody[] rbs;

    private int index;

    private Vector3[] positions;

    private Quaternion[] rotations;

    /// <summary>
    /// RestartPudle restores from these arrays, so it depends on Start having run.
    /// </summary>
    private void Start()
    {
        positions = new Vector3[rbs.Length];
        rotations = new Quaternion[rbs.Length];
        for (int i = 0; i < rbs.Length; i++) 
        {
           positions[i] = rbs[i].transform.position;
           rotations[i] = rbs[i].transform.rotation;
        }
    }

    private void Update()
    {
       if (!spawn) { return; }

        // The counter begins at 0, so the first body launches on the first spawning frame. At 60
        // fps one frame (0.0167 s) is longer than 0.015 s, so each frame launches one body.
        counter -= Time.deltaTime;

        if (counter > 0) { return; }

        rbs[index].gameObject.SetActive(true);
        // VelocityChange ignores mass, so every body gets a speed within the range whatever its
        // weight.
        rbs[index].AddForce(rbs[index].transform.forward * UnityEngine.Random.Range(forceTH.x, forceTH.y), ForceMode.VelocityChange);
        
        counter = time;
        index++;
        // For example, with 4 bodies spawning stops once index reaches 4.
        if (index > rbs.Length - 1) 
        {
            spawn = false;
        }
    }
    private void OnTriggerEnter(Collider col)
    {
      
        // Another trolley entry after all bodies are spawned launches nothing until RestartPudle.
        if (col.transform.tag == "Trolley")
        {
           spawn = index < rbs.Length;
            if (sound != null) 
            {
                sound.Play();
            }
        }
    }

    public void RestartPudle() 
    {
        // Bodies are moved back, their velocities zeroed, and hidden until they are spawned again.
        spawn = false;
        index = 0;
        counter = 0;

        // The pose is restored before the object is deactivated, and both velocities are zeroed.
        for (int i = 0; i < rbs.Length; i++)
        {
          rbs[i].transform.position = positions[i];
          rbs[i].transform.rotation = rotations[i];
          rbs[i].velocity = Vector3.zero;
          rbs[i].angularVelocity = Vector3.zero;
          rbs[i].gameObject.SetActive(false);
        }

    }
}
