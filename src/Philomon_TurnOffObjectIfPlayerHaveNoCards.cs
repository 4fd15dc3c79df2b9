/*
 * Hides its object at start when the player has no cards unlocked.
 */
using UnityEngine;

public class Philomon_TurnOffObjectIfPlayerHaveNoCards : MonoBehaviour
{
    void Start()
    {
        if(!GM_PlayerData.instance.GetIfPlayerHaveAnyCard())
        {
            gameObject.SetActive(false);
        }
    }
}
