/*
 * Asks GM_ControlManager to show or hide the mouse on Start, and again whenever _ShowHideMouse is
 * called.
 */
using UnityEngine;

public class Menu_ShowHideMouse : MonoBehaviour
{
    [SerializeField] bool showMouse;
    [SerializeField] bool doITinstantly;

    private void Start()
    {
        _ShowHideMouse();
    }

    public void _ShowHideMouse()
    {
        // doITinstantly picks the instant setter over the transition one.
        if(doITinstantly)
        {
            GM_ControlManager.instance.MouseColor_SetMouseInstant(showMouse);
        }
        else
        {
            GM_ControlManager.instance.MouseColor_SetMouseTransition(showMouse);
        }
    }
}
