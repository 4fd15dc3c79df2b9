/*
 * Runs one menu panel: it collects the child buttons, texts and listed images and fades them in or
 * out together, hiding the "Holder" child when faded out. OnOffMenu sets a small state machine
 * that Update advances with unscaled time. Showing waits 0.3 s, raises alpha to 1 and only then
 * enables the buttons; hiding disables the buttons at once, lowers alpha to 0 and deactivates the
 * holder. The panel registers with GM_ControlManager while enabled, and a start menu stays visible
 * and registers itself as the current menu. ShowThisHideOthers and EditorOnOff set alpha
 * instantly, bypassing the fade.
 */
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

public class MenuContainer : MonoBehaviour
{
    public string MenuID;
    [Space(10)]
    public bool feedAsStartMenu;
    public RectTransform canvas;
    public GraphicRaycaster raycaster;
    GameObject holder;

    [SerializeField] Image[] allImages;
    I_MouseInteractuable[] allButtons;
    UI_Text[] allText;

    public void OnOffMenu(bool onOff)
    {
        // The holder is switched on before fading in, but switching it off waits until the
        // fade-out in Update reaches zero.
        if (onOff) { holder.SetActive(onOff); }
        state = onOff ? States.WaitThenColor : States.ToClear;
        // The wait only matters when showing; hiding goes straight to ToClear.
        waitCounter = waitTime;
        if (onOff) { return; }
        // When hiding, the buttons stop responding immediately instead of after the fade.
        foreach (I_MouseInteractuable opt in allButtons)
        {
            opt.ActivateDeactivateButton(onOff);
        }
    }

    public void ActivateDeactivateButtons(bool areActivated)
    {
        foreach(I_MouseInteractuable opt in allButtons)
        {
            opt.ActivateDeactivateButton(areActivated);
        }
    }

    private void Awake()
    {
        // Transform.Find with a plain name looks only at direct children, so the panel needs a
        // child named exactly "Holder".
        holder = transform.Find("Holder").gameObject;
    }

    private void Start()
    {
        // Without the include-inactive flag, only active children are gathered here.
        allButtons = GetComponentsInChildren<I_MouseInteractuable>();
        allText = GetComponentsInChildren<UI_Text>();
        foreach (I_MouseInteractuable thing in allButtons)
        {
            thing.StartButton();
        }
        foreach(UI_Text opt in allText)
        {
            opt.StartUIText();
        }

        // A start menu keeps its full colour and active buttons and skips the hide-at-start below.
        if (feedAsStartMenu) 
        { 
            GM_ControlManager.instance.SetSelfAsCurrentMenu(this); 
            return; 
        }

        foreach (I_MouseInteractuable thing in allButtons)
        {
            thing.SetAlphaColor(0f);
            thing.ActivateDeactivateButton(false);
        }
        foreach(UI_Text opt in allText)
        {
            opt.SetAlphaColor(0f);
        }
        foreach(Image opt in allImages)
        {
            opt.color = new Color(opt.color.r, opt.color.g, opt.color.b, 0f);
        }
        holder.SetActive(false);
    }

    /// <summary>
    /// Idle does nothing, WaitThenColor counts waitTime down, and ToColor and ToClear move alpha
    /// toward 1 and 0.
    /// </summary>
    enum States { Idle, WaitThenColor, ToColor, ToClear }
    States state;
    float alphaSpeed = 2f;
    float waitCounter;
    float waitTime = 0.3f;

    private void Update()
    {
        switch (state)
        {
            default:
                break;

            // The fades use unscaled time too, so menus still fade in and out while paused.
            case States.WaitThenColor:
                if (Timer())
                {
                    state = States.ToColor;
                }
                break;

            case States.ToColor:
                // At alphaSpeed 2 a full fade takes 0.5 s, so showing from fully clear takes about
                // 0.8 s, wait included, before the buttons activate.
                if (Alpha(1f))
                {
                    state = States.Idle;

                    foreach (I_MouseInteractuable thing in allButtons)
                    {
                        thing.ActivateDeactivateButton(true); 
                    }
                }
                break;

            case States.ToClear:
                if (Alpha(0f)) 
                { 
                    holder.SetActive(false);
                    state = States.Idle;
                }
                break;
        }
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so the control manager knows about the menu before its
        // buttons are collected.
        GM_ControlManager.instance.Enter_AllMenuList(this);
    }

    private void OnDisable()
    {
        GM_ControlManager.instance.Exit_AllMenuList(this);
    }

    bool Alpha(float target)
    {
        // The first button's alpha is the shared fade value copied to every element, so the panel
        // relies on at least one button and all elements end on the same alpha.
        float newAlpha = allButtons[0].GetAlphaColor();
        newAlpha = Mathf.MoveTowards(newAlpha, target, alphaSpeed * Time.unscaledDeltaTime);

        foreach (I_MouseInteractuable thing in allButtons)
        {
            thing.SetAlphaColor(newAlpha);
        }

        foreach(Image opt in allImages)
        {
            opt.color = new Color(opt.color.r, opt.color.g, opt.color.b, newAlpha);
        }

        foreach(UI_Text opt in allText)
        {
            opt.SetAlphaColor(newAlpha);
        }

        // MoveTowards lands exactly on target, so this equality ends the fade.
        return (newAlpha == target);
    }

    bool Timer()
    {
        waitCounter -= Time.unscaledDeltaTime;
        // Returns true once waitCounter reaches zero or below; only OnOffMenu resets it.
        if (waitCounter > 0f)
        {
            return false;
        }
        else { return true; }
    }

    public void ShowThisHideOthers()
    {
        // Every MenuContainer in the scene gets its alpha forced, not just those registered with
        // the control manager.
        MenuContainer[] everyMenu = FindObjectsOfType<MenuContainer>();
        foreach (MenuContainer opt in everyMenu)
        {
            if (opt != this)
            {
                opt.EditorOnOff(false);
            }
        }

        EditorOnOff(true);
    }

    public void EditorOnOff(bool onOff)
    {
        // Also picks up inactive buttons and texts, since this runs outside the normal fade.
        allButtons = GetComponentsInChildren<I_MouseInteractuable>(true);
        // Reassigning both arrays means later fades also act on the elements that were inactive.
        allText = GetComponentsInChildren<UI_Text>(true);

        // Forcing alpha leaves the holder and the state untouched, so the holder is not switched
        // on or off here.
        float newAlpha = onOff ? 1f : 0f;

        foreach (I_MouseInteractuable thing in allButtons)
        {
            thing.ForceAlphaColor(newAlpha);
        }

        foreach (UI_Text opt in allText)
        {
            opt.ForceAlphaColor(newAlpha);
        }

        foreach (Image opt in allImages)
        {
            opt.color = new Color(opt.color.r, opt.color.g, opt.color.b, newAlpha);
        }
    }
}
