/*
 * Starts the manager's braking when an object tagged Trolley enters this trigger, then disables
 * this component.
 */
using UnityEngine;

public class Terminus_Slowner : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley")
        {
            Terminus_Manager.instance.Trolley_DeAcelerate();
            this.enabled = false;
        }
    }
}
