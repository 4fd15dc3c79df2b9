/*
 * Registers with GM_ConfigSystem while enabled and sets the camera background to the current
 * configured color; SetColor replaces that background.
 */
using UnityEngine;

public class SettingColor_Camera : MonoBehaviour,I_ColorSet
{

    Camera cam;

    void I_ColorSet.SetColor(Color color)
    {
        cam.backgroundColor = color;
    }



    private void OnEnable()
    {
        cam = this.GetComponent<Camera>();

        GM_ConfigSystem.instance.EnterColorList(this);

        cam.backgroundColor = GM_ConfigSystem.instance.GetColor();
    }

    private void OnDisable()
    {
        GM_ConfigSystem.instance.ExitColorList(this);
    }
}
