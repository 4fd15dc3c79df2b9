/*
 * Tells the stage manager whenever an object tagged Trolley enters this trigger.
 */
using UnityEngine;

public class CatInTheShell_EndTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley") CatInTheShell_StageManager.instance.TrainGotToChangeOrEndPoint();
    }

}
