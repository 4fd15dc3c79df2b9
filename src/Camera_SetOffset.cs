using UnityEngine;

public class Camera_SetOffset : MonoBehaviour
{
    /// <summary>
    /// Fires once: the first trolley to enter sets the follow offset, then the component disables
    /// itself.
    /// </summary>
    [SerializeField] CameraFollow.OffsetByDirection direction;
    private void OnTriggerEnter(Collider col)
    {
        // Unity still sends trigger events to disabled behaviours, so the flag is checked here.
        if (enabled && col.transform.tag == "Trolley")
        {
            CameraFollow.instance.SetOffsetDirection(direction);
            enabled = false;
        }
    }
}
