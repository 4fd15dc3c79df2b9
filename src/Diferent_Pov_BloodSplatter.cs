/*
 * Plays the "Splat" animation the first time a "Trolley"-tagged collider enters the trigger; the
 * aniDone flag blocks every later entry.
 */
using UnityEngine;

public class Diferent_Pov_BloodSplatter : MonoBehaviour
{
    #region VARIABLES

    [SerializeField] private Animator anim;

    string aniName = "Splat";

    bool aniDone;

    #endregion

    #region METHODS

    private void OnTriggerEnter(Collider other)
    {
        if (aniDone) return;
        if (other.transform.tag != "Trolley") return;

        aniDone = true;
        anim.Play(aniName);
    }

    #endregion

}
