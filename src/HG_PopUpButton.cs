/*
 * Closes its HG_SpamWindow when pressed through HG_Input; only OnPress acts, the other interface
 * members do nothing, and GetAlphaColor reports 0.
 */
using UnityEngine;

public class HG_PopUpButton : MonoBehaviour, I_MouseInteractuable
{
    [SerializeField]
    private HG_SpamWindow spam;


    void I_MouseInteractuable.OnPress()
    {
        // Repeated presses do nothing more, because CloseWindow returns early once the window is
        // already shrinking.
        spam.CloseWindow();
    }


    void I_MouseInteractuable.ActivateDeactivateButton(bool activateDeActivate)
    {
        
    }

    void I_MouseInteractuable.ForceAlphaColor(float alpha)
    {
        
    }

    float I_MouseInteractuable.GetAlphaColor()
    {
        return 0;
        
    }

    void I_MouseInteractuable.OnEnter()
    {
        
    }

    void I_MouseInteractuable.OnExit()
    {
        
    }

    void I_MouseInteractuable.SetAlphaColor(float alpha)
    {
        
    }

    void I_MouseInteractuable.StartButton()
    {
        
    }
}
