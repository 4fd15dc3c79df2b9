/*
 * Once at Start, if the player has the VIP lever, shows either the blocker or the new path
 * depending on whether the game was beaten; otherwise both keep their scene state.
 */
using UnityEngine;

public class LevelSelect_ExtraStagesLockerUnlocker : MonoBehaviour
{
    [SerializeField] private GameObject blocker;
    [SerializeField] private GameObject newPath;

    private void Start()
    {
        if (!GM_PlayerData.instance.playerHasVipLever) return;

        bool gameWasBeaten = GM_PlayerData.instance.GetIfGameWasBeaten();

        blocker.SetActive(!gameWasBeaten);
        newPath.SetActive(gameWasBeaten);
    }
}
