/*
 * Backs a settings toggle button. SetSprites chooses between the activated and deactivated sprite
 * pairs and shows the first sprite of the pair, and hovering shows the second. A press plays a
 * confirm sound and invokes the UnityEvent set in the Inspector. SetSprites has to run before any
 * hover, because theSprites stays unset until then.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Trolleypoly_ConfigButtons : MonoBehaviour, I_MouseInteractuable
{
    public string config;
    [HideInInspector] public bool activated;
    [Space(30)]
    [SerializeField] Image theImage;
    [SerializeField] Sprite[] deActivated_Sprites;
    [SerializeField] Sprite[] activated_Sprites;
    Sprite[] theSprites;


    [Space(20)]
    [SerializeField] UnityEvent eventToTrigger;

    void I_MouseInteractuable.OnEnter()
    {
        Sound_SoundPlayer.instance.Play("I_Link");
        theImage.sprite = theSprites[1];
    }

    void I_MouseInteractuable.OnExit()
    {
        theImage.sprite = theSprites[0];
    }

    void I_MouseInteractuable.OnPress()
    {
        Sound_SoundPlayer.instance.Play("I_Confirm");
        eventToTrigger.Invoke();
    }

    public void SetSprites(bool activated)
    {
        // Each pair holds the idle sprite at index 0 and the hovered one at index 1.
        theSprites = activated? activated_Sprites : deActivated_Sprites;
        theImage.sprite = theSprites[0];
    }

    void I_MouseInteractuable.ActivateDeactivateButton(bool activateDeActivate)
    {
        
    }

    void I_MouseInteractuable.ForceAlphaColor(float alpha)
    {
        
    }

    float I_MouseInteractuable.GetAlphaColor()
    {
        return 0f;
    }

    void I_MouseInteractuable.SetAlphaColor(float alpha)
    {
        
    }

    void I_MouseInteractuable.StartButton()
    {
        
    }
}
