/*
 * Colours a world-space TextMeshPro text from the config and keeps its alpha. The text takes the
 * configured colour when the inverted flag equals normallyBlack, and black otherwise. OnEnable
 * applies this and enters the config's colour list, and SetColor reapplies it with the colour
 * passed in.
 */
using UnityEngine;
using TMPro;

public class SettingColor_TMP_Scene : MonoBehaviour, I_ColorSet
{
    [SerializeField]
    private bool normallyBlack;
    private TextMeshPro text;

    void I_ColorSet.SetColor(Color color)
    {
        var colorToApply = GM_ConfigSystem.instance.GetIfInverted() == normallyBlack ? color : Color.black;

        text.color = new Color(colorToApply.r, colorToApply.g, colorToApply.b, text.color.a);
    }

    private void OnEnable()
    {
        text = GetComponent<TextMeshPro>();
        var colorToApply = GM_ConfigSystem.instance.GetIfInverted() == normallyBlack ? GM_ConfigSystem.instance.GetColor() : Color.black;

        text.color = new Color(colorToApply.r, colorToApply.g, colorToApply.b, text.color.a);
        GM_ConfigSystem.instance.EnterColorList(this);
    }

    private void OnDisable() { GM_ConfigSystem.instance.ExitColorList(this); }
}
