/*
 * Applies the configured color and inverted state to this object's materials. The first material
 * takes the color, and its outline and shadow take the color when inverted or black otherwise,
 * plus a shadow value of 1 when inverted or -1 otherwise. A second material, if present, gets the
 * same outline color. OnEnable registers with the config system and applies the current settings
 * at once, and SetColor repeats the same steps for a new color.
 */
using UnityEngine;

public class SettingColor_Material : MonoBehaviour,I_ColorSet
{
    Renderer rendo;
    string matColor = "_Color", matOutline = "_OutlineColorVertex", matShadow = "_SColor"
         , matShadow_V = "_Shadow_HSV_V", extraOutline = "_OutlineColor";
    [SerializeField] bool checkForTexture = true;

    void I_ColorSet.SetColor(Color color)
    {

        // Example: red while inverted gives red outlines and shadow; red while not inverted gives
        // black ones.
        Color whiteORblack = GM_ConfigSystem.instance.GetIfInverted() ? color : Color.black;

        // When checkForTexture is set, the first material's main texture is swapped for whatever
        // the config system returns for the current one.
        if(checkForTexture)
        rendo.materials[0].mainTexture = GM_ConfigSystem.instance.GetRightTexture(rendo.materials[0].mainTexture);

        rendo.materials[0].SetColor(matColor   , color);
        rendo.materials[0].SetColor(matOutline , whiteORblack);
        rendo.materials[0].SetColor(matShadow  , whiteORblack);
        rendo.materials[0].SetFloat(matShadow_V, GM_ConfigSystem.instance.GetIfInverted() ? 1f : -1f);

        // Single-material renderers stop here; only index 1 of a longer array is touched.
        if (rendo.materials.Length == 1) return;
        rendo.materials[1].SetColor(extraOutline, whiteORblack);
    }



    private void OnEnable()
    {
        GM_ConfigSystem.instance.EnterColorList(this);
        rendo = this.GetComponent<Renderer>();

        Color chosenColor = GM_ConfigSystem.instance.GetColor();
        Color whiteORblack = GM_ConfigSystem.instance.GetIfInverted() ? chosenColor : Color.black;

        if(checkForTexture)
        rendo.materials[0].mainTexture = GM_ConfigSystem.instance.GetRightTexture(rendo.materials[0].mainTexture);

        rendo.materials[0].SetColor(matColor, chosenColor);
        rendo.materials[0].SetColor(matOutline, whiteORblack);
        rendo.materials[0].SetColor(matShadow, whiteORblack);
        rendo.materials[0].SetFloat(matShadow_V , GM_ConfigSystem.instance.GetIfInverted() ? 1f : -1f);

        if (rendo.materials.Length == 1) return;
        rendo.materials[1].SetColor(extraOutline, whiteORblack);
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
    }
}
