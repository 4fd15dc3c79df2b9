/*
 * Each frame, casts the mouse position through a UI GraphicRaycaster, tracks which
 * I_MouseInteractuable the pointer is over, calls OnEnter and OnExit when that changes, and calls
 * OnPress on the frame the left button goes down. The pointer data and result list are built once
 * in Start and reused every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HG_Input : MonoBehaviour
{
    [SerializeField]
    private RectTransform canvas;
    [SerializeField]
    private GraphicRaycaster raycaster;

    private PointerEventData click_data;
    private List<RaycastResult> click_results;

    private I_MouseInteractuable currentButton, previusButton;



    void Start()
    {
        click_data = new PointerEventData(EventSystem.current);
        click_results = new List<RaycastResult>();
    }



    void Update()
    {
        MouseInteraction();
    }


    private void MouseInteraction()
    {
        // Without a raycaster nothing is tracked, so no enter, exit or press events fire.
        if (raycaster == null) return;

        click_data.position = Input.mousePosition;
        click_results.Clear();
        raycaster.Raycast(click_data, click_results);

        // With no hits the loop below does not run, so the hovered object is released here
        // instead.
        if (click_results.Count < 1 && currentButton != null)
        {
            currentButton.OnExit();
            currentButton = null;
        }

        // Hits are walked front to back until one carries I_MouseInteractuable, so a graphic behind
        // the button does not take the hover from it.
        foreach (RaycastResult result in click_results)
        {
            GameObject buttonObject = result.gameObject;
            previusButton = currentButton;
            currentButton = buttonObject.GetComponent<I_MouseInteractuable>();
            if (previusButton != currentButton)
            {
                if (previusButton != null) previusButton.OnExit();
                if (currentButton != null) currentButton.OnEnter();
            }
            if (currentButton != null) break;
        }

        if (Input.GetMouseButtonDown(0) && currentButton != null)
        {
            currentButton.OnPress();
        }
    }
}
