/*
 * Drives the scene's ambient light from the configured colour. The colour is applied on enable,
 * and any colour passed to SetColor replaces it while the component is in the config's list.
 */
using UnityEngine;

public class SettingColor_SceneLighting : MonoBehaviour, I_ColorSet
{
    void I_ColorSet.SetColor(Color color) { RenderSettings.ambientLight = color; }

    private void OnEnable()
    {
        GM_ConfigSystem.instance.EnterColorList(this);
        var theColor = GM_ConfigSystem.instance.GetColor();
        RenderSettings.ambientLight = theColor;
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
    }
}
