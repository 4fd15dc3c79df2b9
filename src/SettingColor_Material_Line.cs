/*
 * Sets the first material's _OutlineColor to the configured color, once on enable and again on
 * each SetColor call, while registered with the config system.
 */
using UnityEngine;

public class SettingColor_Material_Line : MonoBehaviour,I_ColorSet
{
    Renderer rendo;
    string colorA = "_OutlineColor";

    void I_ColorSet.SetColor(Color color)
    {
        rendo.materials[0].SetColor(colorA, color);
    }


    private void OnEnable()
    {
        rendo = this.GetComponent<Renderer>();
        GM_ConfigSystem.instance.EnterColorList(this);
        rendo.materials[0].SetColor(colorA, GM_ConfigSystem.instance.GetColor());

    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
    }
}
