/*
 * Invokes the inspector-configured event whenever a collider tagged Trolley enters this trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class QM_TriggerActions : MonoBehaviour
{
    [SerializeField] private UnityEvent actionToTrigger;


    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Trolley")
            actionToTrigger.Invoke();
    }
}
