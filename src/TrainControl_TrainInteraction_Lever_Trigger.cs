/*
 * Locks the linked lever when a collider tagged Trolley enters this trigger; multi-use levers stay
 * usable.
 */
using UnityEngine;

public class TrainControl_TrainInteraction_Lever_Trigger : MonoBehaviour
{
    [SerializeField] private TrainControl_TrainInteraction_Lever leverScript;

    private void OnTriggerEnter(Collider other)
    {
        if(other.transform.tag == "Trolley")
        {
            leverScript.MakeLeverNotUsable();
        }
    }
}
