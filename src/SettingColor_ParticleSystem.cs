/*
 * Colours a particle system's material from GM_ConfigSystem. The fill always takes the base
 * colour, while the outline colour and the main texture depend on the inverted flag and on
 * normallyBlack. OnEnable enters the config's colour list, caches the particle renderer and
 * applies the current colour. SetColor runs the same routine with whatever colour is passed in.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SettingColor_ParticleSystem : MonoBehaviour, I_ColorSet
{
    [SerializeField]
    private bool normallyBlack;
    private ParticleSystem pSystem;
    private Renderer pMaterial;

    private string filler_name = "_Color";
    private string outline_name = "_OutlineColorVertex";

    private void OnEnable()
    {
        GM_ConfigSystem.instance.EnterColorList(this);
        pSystem = GetComponent<ParticleSystem>();
        pMaterial = pSystem.GetComponent<Renderer>();

        var baseColor = GM_ConfigSystem.instance.GetColor();
        ApplyColorAndTexture(baseColor);
    }

    private void OnDisable() { GM_ConfigSystem.instance.ExitColorList(this); }

    public void SetColor(Color color) { ApplyColorAndTexture(color); }

    /// <summary> Aplies the rigt color and texture detail depending on the Config and the Scene preparation. </summary>
    private void ApplyColorAndTexture(Color baseColor)
    {
        Color outlinedColor;
        // Traced: inverted with normallyBlack gives black, and inverted alone gives the base
        // colour. Not inverted with normallyBlack gives the base colour, and neither gives black,
        // so normallyBlack flips the outline choice.
        if (GM_ConfigSystem.instance.GetIfInverted()) outlinedColor = normallyBlack ? Color.black : baseColor;
        else outlinedColor = normallyBlack ? baseColor : Color.black;
        Color filledColor = baseColor;

        pMaterial.material.SetColor(filler_name, filledColor);
        pMaterial.material.SetColor(outline_name, outlinedColor);
        // The current main texture is passed with normallyBlack to GetRightTexture, and it is
        // replaced by whatever that returns.
        pMaterial.material.mainTexture = GM_ConfigSystem.instance.GetRightTexture(pMaterial.material.mainTexture, normallyBlack);
    }
}
