/*
 * Colours a TextMeshProUGUI text from the config while leaving its alpha untouched. The text takes
 * the configured colour when the inverted flag equals normallyBlack, and black otherwise. OnEnable
 * applies this before entering the config's colour list, and SetColor reapplies it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SettingColor_TMP_GUI : MonoBehaviour, I_ColorSet
{
    [SerializeField]
    private bool normallyBlack;
    private TextMeshProUGUI text;

    void I_ColorSet.SetColor(Color color)
    {
        // Example: inverted true with normallyBlack true match, so the given colour is used.
        // Inverted true with normallyBlack false gives black.
        var colorToApply = GM_ConfigSystem.instance.GetIfInverted() == normallyBlack? color : Color.black;

        text.color = new Color(colorToApply.r, colorToApply.g, colorToApply.b, text.color.a);
    }

    private void OnEnable()
    {
        text = GetComponent<TextMeshProUGUI>();
        var colorToApply = GM_ConfigSystem.instance.GetIfInverted() == normallyBlack ? GM_ConfigSystem.instance.GetColor() : Color.black;

        text.color = new Color(colorToApply.r, colorToApply.g, colorToApply.b, text.color.a);
        GM_ConfigSystem.instance.EnterColorList(this);
    }

    private void OnDisable() { GM_ConfigSystem.instance.ExitColorList(this); }
}
