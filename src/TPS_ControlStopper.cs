/*
 * Calls PlayerWon on the first entry of a collider tagged "Human"; endStarted blocks every later
 * entry.
 */
using UnityEngine;

public class TPS_ControlStopper : MonoBehaviour
{
    private bool endStarted;

    void OnTriggerEnter(Collider col)
    {
        if (endStarted)
        {
            return;
        }

        if (col.transform.tag != "Human")
        {
            return;
        }

        TPS_GlobalController.instance.PlayerWon();
        endStarted = true;
    }
}
