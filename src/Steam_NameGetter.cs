/*
 * Puts the player's name into two UI texts in a font chosen from the name itself. Both texts share
 * that font, and the array needs at least two entries.
 */
using TMPro;
using UnityEngine;

public class Steam_NameGetter : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI[] texts;

    private void Start()
    {
        texts[0].text = string.Empty;
        texts[1].text = string.Empty;

        string userName = Steam_LeaderboardManager.instance.GetPlayerName();
        texts[0].font = GM_ConfigSystem.
            instance.GetRightFonf_SpecificText(userName, true);
        texts[1].font = texts[0].font;

        texts[0].text = userName;
        texts[1].text = userName;
    }
}
