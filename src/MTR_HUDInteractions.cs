/*
 * Handles hover and click on the dialogue UI by raycasting the mouse position through a
 * GraphicRaycaster each frame while the level is InGame; Start hides the cursor and confines it.
 * The first hit carrying I_MTSR_MouseInteractions becomes the hovered button and receives OnExit
 * or OnEnter as the hover changes. A left click presses that button and plays a confirm sound.
 * StopInputForAWhile pauses this handling for 0.1 seconds of scaled time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MTR_HUDInteractions : MonoBehaviour
{
    [SerializeField] private GraphicRaycaster raycaster;
    [SerializeField] private RectTransform dialogueBox;

    private PointerEventData click_data;
    private List<RaycastResult> click_results;

    private I_MTSR_MouseInteractions currentButton, previusButton;

    private void Start()
    {
        click_data = new PointerEventData(EventSystem.current);
        click_results = new List<RaycastResult>();

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Confined;
    }

    private void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;

        if (WaitAbit()) return;
        Interactions();
    }

    public bool ClickInsideDialogueBox(bool mouseClick)
    {
        if (!mouseClick) return false;
        // Returns true only for a click whose screen position falls inside the dialogue box
        // rectangle.
        return RectTransformUtility.RectangleContainsScreenPoint(dialogueBox, Input.mousePosition, null);
    }

    private float timeToWait = 0.1f;
    public void Interactions()
    {
        click_data.position = Input.mousePosition;
        click_results.Clear();

        // Manually raycast all UI elements
        raycaster.Raycast(click_data, click_results);

        // Look for button in hit results
        I_MTSR_MouseInteractions hovededButton = null;

        // Results are walked in the raycaster's order and the first interactive hit wins. If no
        // hit has the interface, hovededButton ends up null and any current hover is exited.
        foreach (var result in click_results)
        {
            hovededButton = result.gameObject.GetComponent<I_MTSR_MouseInteractions>();
            if (hovededButton != null) break;
        }


        // Hover Logic 
        if (currentButton != hovededButton)
        {
            if (currentButton != null) currentButton.OnExit();
            currentButton = hovededButton;
            if (currentButton != null) currentButton.OnEnter();
        }

        // Click Logic 
        if (Input.GetMouseButtonDown(0) && currentButton != null)
        {
            currentButton.OnPress();
            // Clearing currentButton makes the next frame see a change, so OnEnter is sent again
            // if the pointer is still over a button.
            currentButton = null;
            Sound_SoundPlayer.instance.Play("I_Confirm");
        }
    }

    public void ClearInteractions()
    {
        currentButton = null;
        previusButton = null;
    }

    float timecounter;
    bool wait;
    public void StopInputForAWhile()
    {
        timecounter = timeToWait;
        wait = true;
    }

    private bool WaitAbit()
    {
        if (!wait) return false;

        timecounter -= Time.deltaTime;
        if (timecounter > 0f) return true;

        wait = false;
        return false;
    }
}
