/*
 * Forwards the trolley's entry into this trigger volume to the stage manager: one setting pauses
 * the trolley for the decision, the other ends the current wave.
 */
using UnityEngine;

//********************************* *********************************//
public class Wet_TrolleyTriggerController : MonoBehaviour {
    /// <summary>
    /// Set per trigger in the Inspector to choose which stage call this volume makes.
    /// </summary>
    [SerializeField] private Stuff action;

    //Collider Shit
    private void OnTriggerEnter(Collider col) {
        //Player Controll
        if (col.transform.tag == "Trolley") {
            // Only colliders tagged Trolley react; anything else passing through is ignored.
            switch (action) {
                case Stuff.GoToDesition: Wet_StageManager.instance.TrolleyControl_JumpToDesitionPart(); break;

                case Stuff.RouteEnded: Wet_StageManager.instance.TrolleyControl_EndOfTrack(); break;
            }
        }
    }

    //Nr
    private enum Stuff {GoToDesition, RouteEnded}
}
