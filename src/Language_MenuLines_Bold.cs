/*
 * Shows one numbered menu line in the current language with the font from
 * GetRightFont_SpecificLines(true). It refreshes on enable and on each SetReadableLanguage call
 * while registered; configuration calls do nothing.
 */
using static GM_ConfigSystem;
using TMPro;
using UnityEngine;

public class Language_MenuLines_Bold : MonoBehaviour, I_Language
{
    [SerializeField] private int menuLine;

    void I_Language.SetReadableLanguage()
    {
        TextMeshProUGUI thisTmp = GetComponentInChildren<TextMeshProUGUI>();
        if (thisTmp == null) thisTmp = GetComponent<TextMeshProUGUI>();
        // The text comes from the same menu lookup Language_MenuLines uses; only the font source
        // differs.
        thisTmp.text = GM_LanguageTextFeeder.GetMenuText(menuLine);
        thisTmp.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
    }

    void I_Language.SetConfigLanguage(ConfigurationThing thing)
    {

    }

    private void OnEnable()
    {
        GM_ConfigSystem.instance.Enter_LanguageList(this);

        TextMeshProUGUI thisTmp = GetComponentInChildren<TextMeshProUGUI>();
        if (thisTmp == null) thisTmp = GetComponent<TextMeshProUGUI>();
        thisTmp.text = GM_LanguageTextFeeder.GetMenuText(menuLine);
        thisTmp.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(true);
    }
    private void OnDisable()
    {
        GM_ConfigSystem.instance.Exit_LanguageList(this);
    }
}
