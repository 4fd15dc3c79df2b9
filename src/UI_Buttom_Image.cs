/*
 * Turns a UI image into a link button through I_MouseInteractuable: it grows by 20% and plays a
 * sound on hover, restores its size on exit and opens the set URL on press. Instances inside a
 * menu skip Start and wait for StartButton to record the original scale and Image. SetAlphaColor,
 * GetAlphaColor and ActivateDeactivateButton use the cached image, so one of those two must run
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Buttom_Image : MonoBehaviour, I_MouseInteractuable
{
    [SerializeField] private string url = "https://www.example.com";
    [SerializeField] private bool isFromAMenu;

    private Image image;

    private Vector3 oGsize;

    private void Start()
    {
        if (isFromAMenu) return;

        oGsize = transform.localScale;
        image = GetComponent<Image>();
    }

    void I_MouseInteractuable.StartButton()
    {
        // Records the scale at call time, so it must run while the button is at its normal size.
        oGsize = transform.localScale;
        image = GetComponent<Image>();
    }

    void I_MouseInteractuable.OnEnter()
    {
        // Scales from the recorded size, not the current one, so repeated enters do not compound.
        transform.localScale = oGsize * 1.2f;
        Sound_SoundPlayer.instance.Play("I_Link");
    }

    void I_MouseInteractuable.OnPress()
    {
        Application.OpenURL(url);
    }

    void I_MouseInteractuable.OnExit()
    {
        transform.localScale = oGsize;
    }

    void I_MouseInteractuable.ForceAlphaColor(float alpha)
    {
        // Looks up the Image itself, so it works before Start or StartButton have run.
        image = GetComponent<Image>();
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }

    void I_MouseInteractuable.SetAlphaColor(float alpha)
    {
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }

    void I_MouseInteractuable.ActivateDeactivateButton(bool activateDeActivate)
    {
        // Turning raycastTarget off stops the image from receiving pointer events.
        image.raycastTarget = activateDeActivate;
    }

    float I_MouseInteractuable.GetAlphaColor()
    {
        return image.color.a;
    }
}
