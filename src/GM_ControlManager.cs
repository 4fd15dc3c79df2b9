using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reads the player's input once a frame for everyone else, runs the menus (which one is shown,
/// and going back), sends the pointer's enter, exit and press to the buttons of the current menu,
/// and shows or hides the game's cursor. Only the first instance survives and persists across
/// scenes.
/// </summary>
public class GM_ControlManager : MonoBehaviour
{
    public static GM_ControlManager instance;

    [HideInInspector] public bool controls_MouseClick;
    [HideInInspector] public bool controls_MouseClick_Hold;

    [Header("Cursor")]
    [SerializeField] private Image cursor;
    [SerializeField] private float cursorFadeSpeed = 2f;

    private List<MenuContainer> allMenus = new List<MenuContainer>();
    private Stack<MenuContainer> previusMenus = new Stack<MenuContainer>();
    private MenuContainer currentMenu;
    private GraphicRaycaster overrideRaycaster;
    private GraphicRaycaster stageRaycaster;

    private PointerEventData pointerData;
    private List<RaycastResult> pointerResults = new List<RaycastResult>();
    private I_MouseInteractuable currentButton;

    private float cursorTarget = 1f;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            Cursor.visible = false;
        }
        else Destroy(gameObject);
    }

    private void Update()
    {
        controls_MouseClick = Input.GetMouseButtonDown(0);
        controls_MouseClick_Hold = Input.GetMouseButton(0);

        MouseInteraction();
        CursorFeedback();
    }

    #region Menus
    public void Enter_AllMenuList(MenuContainer menu)
    {
        allMenus.Add(menu);
    }
    public void Exit_AllMenuList(MenuContainer menu)
    {
        allMenus.Remove(menu);
        if (currentMenu == menu) currentMenu = null;
    }

    /// <summary>
    /// The current menu fades out and the one with this MenuID fades in; the old one is kept to go
    /// back to.
    /// </summary>
    public void SetNewMenu(string menuID)
    {
        MenuContainer next = allMenus.Find(m => m.MenuID == menuID);
        if (next == null || next == currentMenu) return;
        if (currentMenu != null)
        {
            currentMenu.OnOffMenu(false);
            previusMenus.Push(currentMenu);
        }
        SwapTo(next);
    }
    public void SetSelfAsCurrentMenu(MenuContainer menu)
    {
        currentMenu = menu;
        overrideRaycaster = null;
    }
    /// <summary>
    /// Goes back to the given menu, or to the one shown before when none is given; leaving a
    /// raycaster override gives back the menu that was current when it was set. With nothing to
    /// go back to, the current menu closes and the pointer goes back to the stage's own raycaster.
    /// </summary>
    public void ReturnToPreviusMenu(MenuContainer menu)
    {
        if (menu == null && overrideRaycaster != null)
        {
            overrideRaycaster = null;
            return;
        }
        overrideRaycaster = null;
        while (menu == null && previusMenus.Count > 0) menu = previusMenus.Pop();
        if (currentMenu != null) currentMenu.OnOffMenu(false);
        if (menu == null)
        {
            currentMenu = null;
            overrideRaycaster = stageRaycaster;
        }
        else SwapTo(menu);
    }
    /// <summary>
    /// Stages without a menu give their own raycaster for the pointer, kept to come back to.
    /// </summary>
    public void SetSelfAsRaycaster(GraphicRaycaster raycaster)
    {
        overrideRaycaster = raycaster;
        if (currentMenu == null) stageRaycaster = raycaster;
    }

    private void SwapTo(MenuContainer menu)
    {
        ExitButton();
        currentMenu = menu;
        overrideRaycaster = null;
        menu.OnOffMenu(true);
    }
    #endregion

    #region Pointer
    private void MouseInteraction()
    {
        GraphicRaycaster raycaster = overrideRaycaster != null ? overrideRaycaster : currentMenu != null ? currentMenu.raycaster : null;
        if (raycaster == null || !raycaster.isActiveAndEnabled)
        {
            ExitButton();
            return;
        }

        if (pointerData == null) pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = Input.mousePosition;
        pointerResults.Clear();
        raycaster.Raycast(pointerData, pointerResults);

        I_MouseInteractuable hovered = null;
        foreach (RaycastResult result in pointerResults)
        {
            hovered = result.gameObject.GetComponent<I_MouseInteractuable>();
            if (hovered != null) break;
        }
        if (hovered != currentButton)
        {
            ExitButton();
            currentButton = hovered;
            if (currentButton != null) currentButton.OnEnter();
        }
        if (controls_MouseClick && currentButton != null) currentButton.OnPress();
    }

    private void ExitButton()
    {
        if (currentButton == null) return;
        // A button destroyed with its scene gets no exit.
        if (!(currentButton is Object o) || o != null) currentButton.OnExit();
        currentButton = null;
    }
    #endregion

    #region Cursor
    public void MouseColor_SetMouseInstant(bool show)
    {
        cursorTarget = show ? 1f : 0f;
        if (cursor == null) return;
        Color c = cursor.color;
        c.a = cursorTarget;
        cursor.color = c;
    }
    public void MouseColor_SetMouseTransition(bool show)
    {
        cursorTarget = show ? 1f : 0f;
    }

    private void CursorFeedback()
    {
        if (cursor == null) return;
        cursor.rectTransform.position = Input.mousePosition;
        Color c = cursor.color;
        c.a = Mathf.MoveTowards(c.a, cursorTarget, cursorFadeSpeed * Time.unscaledDeltaTime);
        cursor.color = c;
    }
    #endregion
}
