/*
 * Keeps an outline colour in step with GM_ConfigSystem while the component is enabled. The outline
 * on the renderer's first material gets the configured colour when the config reports inverted,
 * and black otherwise. OnEnable enters the config's colour list and applies the current colour,
 * and SetColor applies the same rule to any colour it is given.
 */
using UnityEngine;
public class SettingColor_Material_OnlyLine : MonoBehaviour, I_ColorSet
{
    private Renderer rendo;
    private string extraOutline = "_OutlineColor";

    void I_ColorSet.SetColor(Color color)
    {
        var lineNewCol = GM_ConfigSystem.instance.GetIfInverted() ? color : Color.black;

        rendo.materials[0].SetColor(extraOutline, lineNewCol);
    }

    private void OnEnable()
    {
        GM_ConfigSystem.instance.EnterColorList(this);

        rendo = GetComponent<Renderer>();

        
        var baseColor = GM_ConfigSystem.instance.GetColor();
        var lineNewCol = GM_ConfigSystem.instance.GetIfInverted() ? baseColor : Color.black;

        rendo.materials[0].SetColor(extraOutline, lineNewCol);
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
    }
}
