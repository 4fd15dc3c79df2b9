/*
 * Drives one store entry for a building. SetButton stores the building id, its pair of icons and
 * the name, value and amount labels, and UpdateButton later refreshes the icon and the two number
 * labels. Hovering swaps the background sprite and opens the info menu for that id. Pressing asks
 * the player data manager to buy the building and, on success, briefly shrinks the button to 95%
 * of the scale captured in Start. SetButton has to run before any hover or press, since the id and
 * icons come only from it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Trolleyopoly_StoreButton : MonoBehaviour, I_MouseInteractuable
{
    string id;
    [SerializeField] Image item_Icon;
    [SerializeField] TextMeshProUGUI itemName;
    [SerializeField] TextMeshProUGUI itemValue;
    [SerializeField] TextMeshProUGUI itemAmount;

    [Space(20)]
    [SerializeField] Image button;
    [SerializeField] Sprite[] states;

    Vector3 ogScale;

    Sprite[] availableIcons;
    void Start()
    {
        ogScale = button.rectTransform.localScale;
    }

    void I_MouseInteractuable.OnEnter()
    {
        Sound_SoundPlayer.instance.Play("I_Link");
        // states[0] is the normal background and states[1] the hovered one.
        button.sprite = states[1];
        Trolleypoly_Feedback.instance.Feedback_TurnOnInfoMenu_Building(id);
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
            button.rectTransform.localScale = ogScale * 0.95f;
            // Feedback_ReturnToNormal restores ogScale after 0.1 seconds.
            Invoke("Feedback_ReturnToNormal", 0.1f);
        }
        else
        {
            Sound_SoundPlayer.instance.Play("I_Error");
        }

            
    }

    private bool StoreAction()
    {
        // Whatever the manager returns picks the confirm path or the error sound in OnPress.
        return Trolleypoly_PlayerData_Manager.instance.Buy_Building_Check(id);
    }

    public void SetButton(string id, Sprite[] icons, bool canBuy, string name, string value, string amount)
    {
        this.id = id;
        availableIcons = icons;
        // Index 0 is the icon for when canBuy is true and index 1 the one for false, so icons
        // needs at least two entries.
        item_Icon.sprite = availableIcons[canBuy ? 0 : 1];
        itemName.text = name;
        itemValue.text = value;
        itemAmount.text = amount;
    }

    public void UpdateButton(bool canBuy, string value, string amount)
    {
        item_Icon.sprite = availableIcons[canBuy ? 0 : 1];
        itemValue.text = value;
        itemAmount.text = amount;
    }

    void Feedback_ReturnToNormal()
    {
        button.rectTransform.localScale = ogScale;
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
