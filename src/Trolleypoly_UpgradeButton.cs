/*
 * Drives one upgrade entry in the store. SetButton stores the upgrade id and its two icons, and
 * UpdateButton swaps the icon as affordability changes. Hovering swaps the background sprite and
 * opens the upgrade info menu for that id, and a press asks the player data manager to buy the
 * upgrade. On success the pressed sprite shows for 0.1 seconds before Feedback_ReturnToNormal
 * resets it; otherwise an error sound plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trolleypoly_UpgradeButton : MonoBehaviour, I_MouseInteractuable
{
    string id;
    [SerializeField] Image item_Icon;
    [Space(20)]
    [SerializeField] Image button;
    [SerializeField] Sprite[] states;

    Sprite[] availableIcons;

    void I_MouseInteractuable.OnEnter()
    {
        Sound_SoundPlayer.instance.Play("I_Link");
        button.sprite = states[1];
        Trolleypoly_Feedback.instance.Feedback_TurnOnInfoMenu_Upgrade(id);
    }

    void I_MouseInteractuable.OnExit()
    {
        button.sprite = states[0];
        Trolleypoly_Feedback.instance.Feedback_TurnOff_InfoMenu();
    }

    void I_MouseInteractuable.OnPress()
    {

        if (StoreAction())
        {
            Sound_SoundPlayer.instance.Play("I_Confirm");
            // states needs three sprites: normal at 0, hovered at 1 and pressed at 2.
            button.sprite = states[2];
            Invoke("Feedback_ReturnToNormal", 0.1f);
        }
        else
        {
            Sound_SoundPlayer.instance.Play("I_Error");
        }

        
        
    }

    private bool StoreAction()
    {
        return Trolleypoly_PlayerData_Manager.instance.Buy_Upgrade_Check(id);
    }

    public void SetButton(string id, Sprite[] icons, bool canBuy)
    {
        this.id = id;
        availableIcons = icons;
        // Index 0 is the icon for when canBuy is true and index 1 the one for false.
        item_Icon.sprite = availableIcons[canBuy ? 0 : 1];
        
    }

    public void UpdateButton(bool canBuy)
    {
        item_Icon.sprite = availableIcons[canBuy ? 0 : 1];
    }

    void Feedback_ReturnToNormal()
    {
        // Returns to the normal sprite rather than the hovered one, even if the pointer is still
        // over the button.
        button.sprite = states[0];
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
