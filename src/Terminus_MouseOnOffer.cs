/*
 * Sets the mouse colour transition to the serialized on/off value whenever the trolley enters this
 * trigger, but deactivates its object at Start if card 20 is already unlocked.
 */
using UnityEngine;

public class Terminus_MouseOnOffer : MonoBehaviour
{
    [SerializeField] private bool turnOnMouse;

    private void Start()
    {
        if (GM_PlayerData.instance.GetIfCardIsUnlocked(20)) { this.gameObject.SetActive(false); }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Trolley")) { return; }

        GM_ControlManager.instance.MouseColor_SetMouseTransition(turnOnMouse);
    }
}
