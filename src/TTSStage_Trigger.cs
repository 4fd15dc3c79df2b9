/*
 * Starts the stage freeze when a collider tagged Trolley enters this trigger, then disables this
 * component.
 */
using UnityEngine;

public class TTSStage_Trigger : MonoBehaviour
{
    [SerializeField] private TTSStage_Manager manager;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Trolley")) {
            
            return;
        }
        manager.StartFreeze();
        this.enabled = false;
    }
}
