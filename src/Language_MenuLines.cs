/*
 * Shows one numbered menu line in the current language. It sets text and font on enable and again
 * whenever SetReadableLanguage is called while the object is registered; configuration calls do
 * nothing.
 */
using static GM_ConfigSystem;
using TMPro;
using UnityEngine;

public class Language_MenuLines : MonoBehaviour, I_Language
{
    [SerializeField] private int menuLine;

    void I_Language.SetReadableLanguage()
    {
        TextMeshProUGUI thisTmp = GetComponentInChildren<TextMeshProUGUI>();
        // Falls back to a component on this object when the children search returns null; with
        // neither present, the next line throws.
        if(thisTmp == null) thisTmp = GetComponent<TextMeshProUGUI>();
        thisTmp.text = GM_LanguageTextFeeder.GetMenuText(menuLine);
        thisTmp.font = GM_ConfigSystem.instance.GetRightFontForLanguage(true);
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
        thisTmp.font = GM_ConfigSystem.instance.GetRightFontForLanguage(true);
    }
    private void OnDisable()
    {
        GM_ConfigSystem.instance.Exit_LanguageList(this);
    }
}
