/*
 * Clicking this object's collider reports the trolley as found to the stage manager.
 */
using UnityEngine;

public class WIT_Trolley : MonoBehaviour {
    private void OnMouseDown() {
        WIT_StageManager.instance.TrolleyWasFound();
    }
}
