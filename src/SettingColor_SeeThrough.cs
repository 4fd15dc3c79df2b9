/*
 * Sets the _OutlineColor of one material on this renderer, picked by matIndex. It uses the
 * configured colour when the config reports inverted and black otherwise. OnEnable applies the
 * current colour and enters the config's colour list, and SetColor reapplies the rule with the
 * colour given.
 */
using UnityEngine;
public class SettingColor_SeeThrough : MonoBehaviour, I_ColorSet
{
    /// <summary>
    /// Must be a valid index into the renderer's materials array, or the lookup fails in both
    /// OnEnable and SetColor.
    /// </summary>
    [SerializeField]
    private int matIndex;
    private Renderer rendo;
    private string matColor = "_OutlineColor";

    private void OnEnable()
    {
        GM_ConfigSystem.instance.EnterColorList(this);
        rendo = GetComponent<Renderer>();

        var baseColor = GM_ConfigSystem.instance.GetColor();
        var colorToGive = GM_ConfigSystem.instance.GetIfInverted() ? baseColor : Color.black;

        rendo.materials[matIndex].SetColor(matColor, colorToGive);
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
    }

    void I_ColorSet.SetColor(Color color)
    {
        var colorToGive = GM_ConfigSystem.instance.GetIfInverted() ? color : Color.black;

        rendo.materials[matIndex].SetColor(matColor, colorToGive);
    }
}
