/*
 * Fills the HUD labels with localized text and a shared font. Start schedules GetText half a
 * second later. GetText reads an array of strings for the text asset and writes entries 0 to 8
 * into the labels in a fixed order.
 */
using UnityEngine;
using TMPro;

public class Petlove_HUD : MonoBehaviour
{
    [SerializeField] private TextAsset text;

    [Space(15)]
    [SerializeField] private TextMeshProUGUI confirm;
    [SerializeField] private TextMeshProUGUI menu;
    [SerializeField] private TextMeshProUGUI back;

    [Space(5)]
    [SerializeField] private TextMeshProUGUI[] stats;
    [SerializeField] private TextMeshProUGUI[] sleep;
    [SerializeField] private TextMeshProUGUI[] food;
    [SerializeField] private TextMeshProUGUI[] clean;
    [SerializeField] private TextMeshProUGUI[] fun;
    [SerializeField] private TextMeshProUGUI[] work;

    private void Start()
    {
        // Invoke calls the method by name, so this string must match GetText exactly.
        Invoke("GetText", 0.5f);
    }

    private void GetText() 
    {
        // Expects at least nine entries. Entries 0 to 2 go to confirm, menu and back, and entries
        // 3 to 8 go to the stats, sleep, food, clean, fun and work pairs.
        string[] textItemsGiven = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(text);

        TMP_FontAsset font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);

        confirm.text = textItemsGiven[0];
        confirm.font = font;

        menu.text = textItemsGiven[1];
        menu.font = font;

        back.text = textItemsGiven[2];
        back.font = font;

        // Each stat label array must hold at least two labels, and both get the same text and
        // font.
        stats[0].text = textItemsGiven[3];
        stats[1].text = textItemsGiven[3];
        stats[0].font = font; 
        stats[1].font = font;

        sleep[0].text = textItemsGiven[4];
        sleep[1].text = textItemsGiven[4];
        sleep[0].font = font;
        sleep[1].font = font;

        food[0].text = textItemsGiven[5];
        food[1].text = textItemsGiven[5];
        food[0].font = font;
        food[1].font = font;

        clean[0].text = textItemsGiven[6];
        clean[1].text = textItemsGiven[6];
        clean[0].font = font;
        clean[1].font = font;

        fun[0].text = textItemsGiven[7];
        fun[1].text = textItemsGiven[7];
        fun[0].font = font;
        fun[1].font = font;

        work[0].text = textItemsGiven[8];
        work[1].text = textItemsGiven[8];
        work[0].font = font;
        work[1].font = font;
    }
}
