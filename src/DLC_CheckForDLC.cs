/*
 * Asks GM_PlayerData to check for the VIP lever DLC as soon as this object wakes.
 */
using UnityEngine;

public class DLC_CheckForDLC : MonoBehaviour
{
    private void Awake()
    {
        GM_PlayerData.instance.CheckForVipLeverDLC();
    }
}
