/*
 * Reports a trolley collision to the level manager when a collider tagged Trolley enters, then
 * disables this component.
 */
using UnityEngine;

public class KindaYourProblem_TriggerCollition : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag != "Trolley") return;
        KindaYourProblem_LevelManager.instance.TrolleyCollided();
        this.enabled = false;
    }
}
