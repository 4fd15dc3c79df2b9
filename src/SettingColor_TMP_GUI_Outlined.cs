/*
 * Gives a TextMeshProUGUI text a face colour and an outline colour from the config, with the two
 * swapping between the configured colour and black. When the inverted flag equals normallyBlack,
 * the face takes the colour and the outline is black; otherwise it is the reverse. OnEnable gives
 * the text its own copy of the font material, writes the outline width and colours, and enters the
 * colour list. A text-changed handler rewrites the outline on each change to this text, and
 * OnDestroy frees the copy.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SettingColor_TMP_GUI_Outlined : MonoBehaviour, I_ColorSet
{
    [SerializeField]
    private bool normallyBlack;
    private TextMeshProUGUI text;
    /// <summary>
    /// This is written as the material's outline width. colorIntencity multiplies the outline
    /// colour, which scales every channel including alpha, so a value of 1 leaves the colour
    /// unchanged.
    /// </summary>
    private float lineThiccness = 0.8f;
    private float colorIntencity = 1;
    private Material fontMaterial;
    private Color solidColor, outlineColor;

    void I_ColorSet.SetColor(Color color)
    {
        // The two picks are always opposite: one of solidColor and outlineColor is the given
        // colour and the other is black.
        solidColor = GM_ConfigSystem.instance.GetIfInverted() == normallyBlack ? color : Color.black;
        outlineColor = GM_ConfigSystem.instance.GetIfInverted() == normallyBlack ? Color.black : color;

        text.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineWidth, lineThiccness);
        text.fontMaterial.SetColor(ShaderUtilities.ID_OutlineColor, outlineColor * colorIntencity);
        text.color = new Color(solidColor.r, solidColor.g, solidColor.b ,text.color.a);
    }

    private void OnEnable()
    {
        TMPro_EventManager.TEXT_CHANGED_EVENT.Add(OnTextChanged);
        text = GetComponent<TextMeshProUGUI>();

        solidColor = GM_ConfigSystem.instance.GetIfInverted() == normallyBlack ? GM_ConfigSystem.instance.GetColor() : Color.black;
        outlineColor = GM_ConfigSystem.instance.GetIfInverted() == normallyBlack ? Color.black : GM_ConfigSystem.instance.GetColor();
        // The copy, made once, gives this text its own font material, so outline settings do not
        // reach other texts using the same font asset.
        if (fontMaterial == null) fontMaterial = new Material(text.fontMaterial); //we set the outline with this, without it also the colors of the text disappear try it!
        text.fontMaterial = fontMaterial;
        text.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineWidth, lineThiccness);
        text.fontMaterial.SetColor(ShaderUtilities.ID_OutlineColor, outlineColor * colorIntencity);
        text.color = new Color(solidColor.r, solidColor.g, solidColor.b, text.color.a);
        GM_ConfigSystem.instance.EnterColorList(this);
    }

    private void OnTextChanged(UnityEngine.Object obj)
    {
        // TextMeshPro raises this event for any text that changes, so only this component's own
        // text has its outline width and colour written again.
        if(obj == text)
        {
            text.fontMaterial.SetFloat(ShaderUtilities.ID_OutlineWidth, lineThiccness);
            text.fontMaterial.SetColor(ShaderUtilities.ID_OutlineColor, outlineColor * colorIntencity);
        }
    }

    private void OnDisable()
    {
        // Leaving the static event here stops it calling this component while it is disabled.
        TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(OnTextChanged);
        GM_ConfigSystem.instance.ExitColorList(this);
    }

    private void OnDestroy()
    {
        // The material copied in OnEnable belongs to this component and is released along with it.
        Destroy(fontMaterial);
    }
}
