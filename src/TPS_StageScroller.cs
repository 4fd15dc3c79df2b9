/*
 * Moves the scroller toward -z every frame at scrollerSpeed times the global speed multiplier, so
 * the stage slides past; it stays still while the game is loading.
 */
using UnityEngine;

public class TPS_StageScroller : MonoBehaviour
{
    [SerializeField]
    float scrollerSpeed = 20;

    [SerializeField]
    Transform scroller;
    // Update is called once per frame
    void Update()
    {
        if (TPS_GlobalController.instance.state == TPS_GlobalController.TPS_GameStates.OnLoad)
        {
            return;
        }
        // Translate without a Space argument uses the scroller's local axes; speed 20 with
        // multiplier 1 moves 20 units per second.
        Vector3 toMove = Vector3.forward
            * scrollerSpeed
            * Time.deltaTime
            * TPS_GlobalController.instance.globalSpeedMultiplier * -1;

        scroller.transform.Translate(toMove);
    }
}
