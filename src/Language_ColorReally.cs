/*
 * Shows where the current hue, saturation or value setting sits on a colour bar and tints the
 * bar's material to match. Each instance watches one setting, chosen by the serialized value
 * field. While enabled it is registered with the config system's language list. It refreshes once
 * on enable and again whenever SetConfigLanguage is called with that same setting. A refresh moves
 * the marker across the colour image and, for the saturation and value bars, rewrites shader
 * colours read back from the material so the bar reflects the other stored components.
 */
using static GM_ConfigSystem;
using UnityEngine;
using UnityEngine.UI;
public class Language_ColorReally : MonoBehaviour, I_Language
{
    private enum ColorThing
    {
        Hue, Saturation, Value
    }

    /// <summary>
    /// Which setting this bar shows; None leaves the marker and material untouched.
    /// </summary>
    [SerializeField] private GM_ConfigSystem.ConfigurationThing value;
    [SerializeField] private Image marker;
    [SerializeField] private Image color;

    private void OnEnable()
    {
        GM_ConfigSystem.instance.Enter_LanguageList(this);

        switch (value)
        {
            case GM_ConfigSystem.ConfigurationThing.None:
                break;
            case GM_ConfigSystem.ConfigurationThing.Hue:
                SetHue();
                break;
            case GM_ConfigSystem.ConfigurationThing.Saturation:
                SetSaturation();
                break;
            case GM_ConfigSystem.ConfigurationThing.Value:
                SetValue();
                break;
            default:
                break;
        }
    }
    private void OnDisable()
    {
        GM_ConfigSystem.instance.Exit_LanguageList(this);
    }

    void I_Language.SetConfigLanguage(ConfigurationThing configThing)
    {
        // Calls naming any other setting are ignored, so only the bar whose setting changed is
        // refreshed.
        if (value != configThing) return;

        switch (value)
        {
            case GM_ConfigSystem.ConfigurationThing.None:
                break;
            case GM_ConfigSystem.ConfigurationThing.Hue:
                SetHue();
                break;
            case GM_ConfigSystem.ConfigurationThing.Saturation:
                SetSaturation();
                break;
            case GM_ConfigSystem.ConfigurationThing.Value:
                SetValue();
                break;
            default:
                break;
        }
    }

    void I_Language.SetReadableLanguage()
    { }

    private void SetHue()
    {
        // Hue uses the full 0 to 1 range of the first stored component.
        Positioner(
                GM_ConfigSystem.instance.configFile.color[0], 0f, 1f
            );
    }
    /// <summary>
    /// Saturation is stored in 0 to 0.5, so that range spans the whole bar. The right end is then
    /// re-tinted to the stored hue while keeping its own saturation and value.
    /// </summary>
    private void SetSaturation()
    {
        Positioner(
                GM_ConfigSystem.instance.configFile.color[1], 0f, 0.5f
            );

        color.material.SetColor("_RightColor", AdjustHue(color.material.GetColor("_RightColor"), GM_ConfigSystem.instance.configFile.color[0]));
    }
    /// <summary>
    /// Value is stored in 0.5 to 1; both gradient ends get the stored saturation and then the
    /// stored hue.
    /// </summary>
    private void SetValue()
    {
        Positioner(
                GM_ConfigSystem.instance.configFile.color[2], 0.5f, 1f
            );
        // Saturation must be applied before hue because each call rewrites the material colour
        // that the next one reads back, and a grey colour reads back with hue 0.
        color.material.SetColor("_LeftColor",
            AdjustSaturation(color.material.GetColor("_LeftColor"), GM_ConfigSystem.instance.configFile.color[1])
            );
        color.material.SetColor("_RightColor",
            AdjustSaturation(color.material.GetColor("_RightColor"), GM_ConfigSystem.instance.configFile.color[1])
            );

        color.material.SetColor("_LeftColor",
            AdjustHue(color.material.GetColor("_LeftColor"), GM_ConfigSystem.instance.configFile.color[0])
            );
        color.material.SetColor("_RightColor",
            AdjustHue(color.material.GetColor("_RightColor"), GM_ConfigSystem.instance.configFile.color[0])
            );
    }

    /// <summary>
    /// Maps a stored setting onto the marker's x position, with min at the left edge of the colour
    /// image and max at the right; the marker's y and z are kept.
    /// </summary>
    private void Positioner(float value, float min, float max)
    {
        // Out-of-range values are clamped first, so the marker never leaves the image.
        float clampedValue = Mathf.Clamp(value, min, max);
        float normalizedValue = Mathf.InverseLerp(min, max, clampedValue);

        float halfWidth = color.rectTransform.rect.width / 2f;
        // Example: saturation 0.125 in range 0 to 0.5 normalizes to 0.25; on a 200-wide image
        // halfWidth is 100 and x becomes -50.
        float xPos = Mathf.Lerp(-halfWidth, halfWidth, normalizedValue);

        Vector3 markerPos = marker.rectTransform.localPosition;
        markerPos.x = xPos;
        marker.rectTransform.localPosition = markerPos;
    }

    /// <summary>
    /// Replaces the hue component outright, despite the parameter name, keeping saturation and
    /// value; the parameter hides the Image field of the same name. A grey input has saturation 0,
    /// so it comes back grey whatever hue is given.
    /// </summary>
    private Color AdjustHue(Color color, float hueShift)
    {
        float h, s, v;
        Color.RGBToHSV(color, out h, out s, out v);
        h = hueShift;
        return Color.HSVToRGB(h, s, v);
    }

    private Color AdjustSaturation(Color color, float saturationShift)
    {
        float h, s, v;
        Color.RGBToHSV(color, out h, out s, out v);
        s = saturationShift;
        return Color.HSVToRGB(h, s, v);
    }

    private Color AdjustValue(Color color, float valueShift)
    {
        float h, s, v;
        Color.RGBToHSV(color, out h, out s, out v);
        v = valueShift;
        return Color.HSVToRGB(h, s, v);
    }
}
