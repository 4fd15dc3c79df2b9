/*
 * MoveLever jumps the Animator's "Lever" state on layer 0 to the given normalized time, so 0 is
 * its first frame and 1 its last.
 */
using UnityEngine;

public class Human_LeverHuman : MonoBehaviour
{
    [SerializeField] Animator anim;

    public void MoveLever(float movement)
    {
        anim.Play("Lever", 0, movement);
    }
}
