/*
 * Each frame during play, and while the game is not loading, this raycasts the UI under the mouse
 * through the assigned GraphicRaycaster and tracks which I_MouseInteractuable is hovered. It calls
 * OnExit and OnEnter when the hover changes and OnPress on a left click. Start has to run first,
 * because it creates the reused pointer data and the results list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Trolleyopoly_InputManager : MonoBehaviour {

    [SerializeField]
    private RectTransform canvas;
    [SerializeField]
    private GraphicRaycaster raycaster;

    PointerEventData click_data;
    List<RaycastResult> click_results;

    /// <summary>
    /// previusButton holds the hover from before the current hit was checked, so a change can be
    /// detected.
    /// </summary>
    private I_MouseInteractuable currentButton, previusButton;

    void Start() {
        click_data = new PointerEventData(EventSystem.current);
        click_results = new List<RaycastResult>();
    }


    void Update() {

        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) {
            return;
        }

        MouseInteraction();
    }

    void MouseInteraction() {

        if (GM_GameDirector.instance.gameState == GM_GameDirector.GameState.Loading) {
            return;
        }

        if (raycaster == null) {
            return;
        }

        click_data.position = Input.mousePosition;
        click_results.Clear();
        raycaster.Raycast(click_data, click_results);

        // With no hits at all, the loop below does not run, so the hover is released here.
        if (click_results.Count < 1 && currentButton != null) {
            currentButton.OnExit();
            currentButton = null;
        }

        // Hits are walked front to back until one carries the interface, so a graphic behind the
        // button does not take the hover from it; hits without it before that fire exits.
        foreach (var hit in click_results) {

            var hitGO = hit.gameObject;
            previusButton = currentButton;
            currentButton = hitGO.GetComponent<I_MouseInteractuable>();

            if (previusButton != currentButton) {
                if (previusButton != null) {
                    previusButton.OnExit();
                }
                if (currentButton != null) {
                    currentButton.OnEnter();
                }
            }
            if (currentButton != null) break;
        }



        // The press goes only to the target found this frame, so a click over empty UI does
        // nothing.
        if (Input.GetMouseButtonDown(0)) {
            if (currentButton != null)
                currentButton.OnPress();
        }

    }

}
