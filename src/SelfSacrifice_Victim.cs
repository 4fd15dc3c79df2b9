/*
 * Plays the Sad animation on the first trolley entry; done blocks any repeat.
 */
using UnityEngine;

public class SelfSacrifice_Victim : MonoBehaviour
{
    [SerializeField] private Animator anim;

    private bool done;

    private void OnTriggerEnter(Collider col)
    {
        if (done)
            return;

        if (col.transform.tag == "Trolley")
        {
            done = true;
            anim.Play("Sad");
        }
    }
}
