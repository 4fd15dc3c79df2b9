/*
 * Tints the first material with the configured color and shows normalInverted[1] when inverted,
 * otherwise normalInverted[0]. It registers with the config system while enabled and applies the
 * current settings on enable.
 */
using UnityEngine;

public class SettingColor_MaterialTexture : MonoBehaviour, I_ColorSet
{
    Renderer rendo;
    string matColor = "_Color";
    /// <summary>
    /// Must hold at least two textures, or the inverted case reads past the end.
    /// </summary>
    [SerializeField] Texture[] normalInverted;

    void I_ColorSet.SetColor(Color color)
    {
        
        rendo.materials[0].SetColor(matColor, color);
        rendo.material.mainTexture = normalInverted[GM_ConfigSystem.instance.GetIfInverted() ? 1 : 0];
    }



    private void OnEnable()
    {
        GM_ConfigSystem.instance.EnterColorList(this);
        rendo = this.GetComponent<Renderer>();

        Color chosenColor = GM_ConfigSystem.instance.GetColor();
        rendo.materials[0].SetColor(matColor, chosenColor);
        rendo.material.mainTexture = normalInverted[GM_ConfigSystem.instance.GetIfInverted() ? 1 : 0];
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
    }
}
