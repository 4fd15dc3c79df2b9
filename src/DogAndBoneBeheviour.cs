/*
 * Plays the dog's reaction once, when the trolley first enters the trigger. If _SetActionWasDone
 * was called beforehand, the dog cross-fades to "Sad" and the bone is launched along winDirection
 * at speed 20; otherwise it cross-fades to "Happy".
 */
using UnityEngine;

public class DogAndBoneBeheviour : MonoBehaviour
{
    #region VARIABLES

    [SerializeField] private Animator dogAnim;

    [SerializeField] private Transform winDirection;
    [SerializeField] private Rigidbody boneRB;

    string happyAnim = "Happy";
    string sadAnim = "Sad";

    bool eventsTriggered;
    bool actionWasDone;

    #endregion

    #region METHODS

    private void HappyEvent() => dogAnim.CrossFade(happyAnim, 0.2f);

    private void SadEvent()
    { 
        dogAnim.CrossFade(sadAnim, 0.2f);
        boneRB.velocity = winDirection.forward * 20f;
    }

    public void _SetActionWasDone() => actionWasDone = true;

    private void OnTriggerEnter(Collider trigger)
    {
        if(trigger.transform.tag == "Trolley")
        {
            if (eventsTriggered) return;

            eventsTriggered = true;

            if (actionWasDone) SadEvent();
            else HappyEvent();
        }
    }

    #endregion

}
