/*
 * Plays the Animator state named in whatToPlay once, when the object starts.
 */
using UnityEngine;

public class Human_RandonAnimPlayer : MonoBehaviour
{
    [SerializeField] string whatToPlay;

    [Space(10)]
    [SerializeField] Animator anim;

    void Start()
    {
        anim.Play(whatToPlay);
    }
}
