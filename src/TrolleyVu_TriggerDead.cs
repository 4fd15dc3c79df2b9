/*
 * When a collider tagged Trolley enters this trigger, this component reports a lost game to the
 * manager and disables itself.
 */
using UnityEngine;

public class TrolleyVu_TriggerDead : MonoBehaviour
{
   
    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley")
        {
            TrolleyVu_Manager.instance.Set_LoseGame();
            this.enabled = false;
        }
    }
}
