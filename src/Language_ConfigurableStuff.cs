/*
 * Fills a child text with the localized label for one configuration setting and picks its font. It
 * does this on enable and again on every SetConfigLanguage call while registered.
 */
using static GM_ConfigSystem;
using TMPro;
using UnityEngine;

public class Language_ConfigurableStuff : MonoBehaviour, I_Language
{
    [SerializeField] private GM_ConfigSystem.ConfigurationThing configuration;
    [Space(10)]
    [SerializeField] private bool useBold;

    /// <summary>
    /// The argument is ignored: every call rewrites this label from its own serialized setting,
    /// whichever setting changed.
    /// </summary>
    void I_Language.SetConfigLanguage(ConfigurationThing configThing)
    {
        TextMeshProUGUI thisTmp = GetComponentInChildren<TextMeshProUGUI>();

        thisTmp.text = GM_LanguageTextFeeder.GetRightSettedLanguageText(configuration);
        // useBold takes the font from GetRightFont_SpecificLines instead of
        // GetRightFontForLanguage.
        thisTmp.font = useBold ? 
            GM_ConfigSystem.instance.GetRightFont_SpecificLines(true) :
        GM_ConfigSystem.instance.GetRightFontForLanguage(true);
    }

    void I_Language.SetReadableLanguage()
    { }

    private void OnEnable()
    {
        GM_ConfigSystem.instance.Enter_LanguageList(this);

        TextMeshProUGUI thisTmp = GetComponentInChildren<TextMeshProUGUI>();

        thisTmp.text = GM_LanguageTextFeeder.GetRightSettedLanguageText(configuration);
        thisTmp.font = useBold ?
            GM_ConfigSystem.instance.GetRightFont_SpecificLines(true) :
        GM_ConfigSystem.instance.GetRightFontForLanguage(true);
    }
    private void OnDisable()
    {
        GM_ConfigSystem.instance.Exit_LanguageList(this);
    }
}
