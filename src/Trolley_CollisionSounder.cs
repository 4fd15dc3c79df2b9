/*
 * Plays the Hit sound whenever any collider enters this trigger.
 */
using UnityEngine;

public class Trolley_CollisionSounder : MonoBehaviour
{
    [SerializeField]
    private Sound_SoundPlayer sound;

    private void OnTriggerEnter(Collider other)
    {
        sound.Play("Hit");
    }
}
