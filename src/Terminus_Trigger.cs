/*
 * Trolley-only trigger that forwards to the credits manager based on its serialized type: Freeze
 * pauses the camera, Sound fades the trolley loop, and Reset advances to the next wave.
 */
using UnityEngine;
using UnityEngine.Splines;

public class Terminus_Trigger : MonoBehaviour
{
    [SerializeField] private TriggerType type;
    enum TriggerType { Freeze, Sound ,Reset }


    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Trolley")) { return; }

        switch (type)
        {
            case TriggerType.Freeze:
                
                Terminus_Manager.instance.TrolleyGotToCreditsPosition();
                this.enabled = false;

                break;
            case TriggerType.Sound:
                Terminus_Manager.instance.TrolleyFadeTheSound();
                break;
            case TriggerType.Reset:
                // Each entry advances the manager's wave by one and teleports the trolley back
                // along the rail.
                Terminus_Manager.instance.TrolleyGotToEndPosition();
                
                break;
            default:
                break;
        }
    }
}
