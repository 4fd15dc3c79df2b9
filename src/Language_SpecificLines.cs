/*
 * Shows one line from a chosen text asset in the current language, with a bold or regular font
 * picked by GetRightFont_SpecificLines. It sets font and text on enable and on each
 * SetReadableLanguage call while registered. OverrideLine lets other code switch to a different
 * line at runtime.
 */
using static GM_ConfigSystem;
using TMPro;
using UnityEngine;

public class Language_SpecificLines : MonoBehaviour, I_Language
{
    [SerializeField] private bool bold;
    [SerializeField] private int line;
    [SerializeField] private TextAsset source;

    void I_Language.SetReadableLanguage()
    {
        TextMeshProUGUI thisTmp = GetComponentInChildren<TextMeshProUGUI>();
        // Falls back to a component on this object when the children search returns null.
        if (thisTmp == null) thisTmp = GetComponent<TextMeshProUGUI>();
        thisTmp.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(bold);
        thisTmp.text = GM_LanguageTextFeeder.GetMenuText(line, source);
    }

    void I_Language.SetConfigLanguage(ConfigurationThing configThing)
   { }

    private void OnEnable()
    {
        GM_ConfigSystem.instance.Enter_LanguageList(this);

        TextMeshProUGUI thisTmp = GetComponentInChildren<TextMeshProUGUI>();
        if (thisTmp == null) thisTmp = GetComponent<TextMeshProUGUI>();
        thisTmp.font = GM_ConfigSystem.instance.GetRightFont_SpecificLines(bold);
        thisTmp.text = GM_LanguageTextFeeder.GetMenuText(line, source);
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.Exit_LanguageList(this);
    }

    /// <summary>
    /// The new index is stored, so later language refreshes keep showing it; the font is left as it
    /// is.
    /// </summary>
    public void OverrideLine(int line)
    {
        this.line = line;

        TextMeshProUGUI thisTmp = GetComponentInChildren<TextMeshProUGUI>();
        if (thisTmp == null) thisTmp = GetComponent<TextMeshProUGUI>();
        thisTmp.text = GM_LanguageTextFeeder.GetMenuText(line, source);
    }
}
