/*
 * Writes one credits line, with the same font, into the first two text components once at Start;
 * it does not register for language changes.
 */
using TMPro;

using UnityEngine;

public class Language_CreditsLines : MonoBehaviour
{
    [SerializeField] private int menuLine;
    [Space(8)]
    [SerializeField] private TextMeshProUGUI[] texts;

    private void Start()
    {
        // texts needs at least two entries, and only the first two are written.
        texts[0].text = "";
        texts[1].text = "";

        texts[0].font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
        texts[1].font = texts[0].font;

        string _thisLine = GM_LanguageTextFeeder.GetCreditsText(menuLine);

        texts[0].text = _thisLine;
        texts[1].text = _thisLine;
    }

}
