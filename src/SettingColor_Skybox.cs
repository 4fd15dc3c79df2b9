/*
 * Tints the scene's skybox material with the configured colour and replaces each of its six face
 * textures with the one GetRightTexture returns. OnEnable saves the original tint before
 * overwriting it, and OnDisable puts it back after leaving the config's colour list. SetColor
 * reads the tint from GetColor rather than from its argument.
 */
using UnityEngine;

public class SettingColor_Skybox : MonoBehaviour, I_ColorSet
{
    private string colorA = "_Tint";
    private string[] names = new string[] { "_FrontTex", "_BackTex", "_LeftTex", "_RightTex", "_UpTex", "_DownTex" };
    /// <summary>
    /// Holds the face textures set on enable, in the same order as names.
    /// </summary>
    private Texture[] ogTextures = new Texture[6];
    private Color ogColor;

    public void SetColor(Color color)
    {
        RenderSettings.skybox.SetColor(colorA, GM_ConfigSystem.instance.GetColor());
        foreach (var nombre in names) {
            RenderSettings.skybox.SetTexture(nombre, GM_ConfigSystem.instance.GetRightTexture(RenderSettings.skybox.GetTexture(nombre)));
        }
    }

    private void OnEnable()
    {
        // This is read before the tint is overwritten so that OnDisable can restore it.
        ogColor = RenderSettings.skybox.GetColor(colorA);
        RenderSettings.skybox.SetColor(colorA, GM_ConfigSystem.instance.GetColor());
        for(int i = 0; i < names.Length; i++)
        {
            ogTextures[i] = GM_ConfigSystem.instance.GetRightTexture(RenderSettings.skybox.GetTexture(names[i]));
            RenderSettings.skybox.SetTexture(names[i], ogTextures[i]);
        }
        GM_ConfigSystem.instance.EnterColorList(this);
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
        RenderSettings.skybox.SetColor(colorA, ogColor);
    }
}
