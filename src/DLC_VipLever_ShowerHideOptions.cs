/*
 * Shows the DLC menu button only when GM_PlayerData reports that the player owns the VIP lever.
 */
using UnityEngine;

public class DLC_VipLever_ShowerHideOptions : MonoBehaviour
{
    [SerializeField] GameObject dlcMenuButton;

    private void Start()
    {
        // The flag is read 0.05 s after Start rather than in Start itself.
        Invoke("GetIffButtonShouldBeActive", 0.05f);
    }

    private void GetIffButtonShouldBeActive()
    {
        dlcMenuButton.SetActive(GM_PlayerData.instance.playerHasVipLever);
    }
}
