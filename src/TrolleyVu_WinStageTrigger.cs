/*
 * When a collider tagged Trolley enters this trigger, this component reports a won game to the
 * manager and disables itself.
 */
using UnityEngine;

public class TrolleyVu_WinStageTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Trolley"))
            return;

        TrolleyVu_Manager.instance.Set_WinGame();
        this.enabled = false;
  
    }
}
