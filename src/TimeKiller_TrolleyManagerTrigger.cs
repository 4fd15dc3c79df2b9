/*
 * On the first collider tagged Trolley to enter, calls StopTrolleyAndStartLevel on the stage flow
 * singleton, then deactivates itself so it stops receiving trigger events.
 */
using UnityEngine;

public class TimeKiller_TrolleyManagerTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag != "Trolley")
        {
            return;
        }
        TimeKiller_StageFlowControl.instance.StopTrolleyAndStartLevel();
        this.gameObject.SetActive(false);
    }
}
