/*
 * Drives drag-and-drop placement of track pieces from a UI menu onto a grid, and keeps each piece
 * kind's remaining count and display. Each unpaused frame, it first records whether the cursor
 * crossed between the menu area and the field, then advances a state machine. In that machine,
 * Idle forwards clicks to UI buttons. A button calls PlacePiece to choose a piece. Crossing onto
 * the field spawns the piece's prefab, which then follows a grid-snapped raycast. Releasing the
 * button tries to place the piece on the following frame. A placed piece must not overlap another,
 * must pass its own neighbour check, and must join the current rail; only then is its count
 * decremented. SetStageStageValues reloads all counts when a track step starts.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.VirtualTexturing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Splines;
using UnityMovementAI;

public class TrackBuilder_TrackPiecesBuilderAndContainer : MonoBehaviour
{
    /// <summary>
    /// Idle waits for clicks; the two dragging states depend on which side of the menu edge the
    /// cursor is on; PlacingPiece lasts exactly one frame.
    /// </summary>
    private enum MouseState { Idle, DraggingPieceOnMenu, DraggingPieceOnField, PlacingPiece }
    private enum MousePosition { OnMenu, OnField }

    [SerializeField] private MouseState builderState;

    [Space(10)]
    [SerializeField] private MousePosition currentMousePosition;
    [SerializeField] private MousePosition previusMousePosition;
    /// <summary>
    /// True only during the frame in which the cursor crosses the menu boundary; it is recomputed
    /// every frame before BuildMachine runs.
    /// </summary>
    private bool changeState;

    [Space(20)]
    [SerializeField] private RectTransform thisCanvas;
    [SerializeField] private RectTransform uiBase;

    [SerializeField] private LayerMask placeMask;

    private Vector2 mousePosition;

    private Vector3 currentWorldPosition;
    private Vector3 previusWorldPosition;

    [SerializeField] GraphicRaycaster raycaster;
    private PointerEventData click_data;
    private List<RaycastResult> click_results;

    [Space(20)]
    [SerializeField] private Sound_SoundPlayer sound;

    [Space(20)]
    [SerializeField] private TrackBuilder_TrackPiecesData[] allPieces;

    [Space(10)]
    [SerializeField] private TrackBuilder_TrackPiecesData currentPiece;

    private float gridSize = 10f;
    private GameObject objectBeingPlaced;
    private List<TrackBuilder_PlaceableTrack> placedObjects = new List<TrackBuilder_PlaceableTrack>();
    /// <summary>
    /// Dragged pieces hover 0.5 units up and are lowered by the same amount before the placement
    /// checks.
    /// </summary>
    private float placeHeight = 0.5f;
    private float placeScale = 0.5f;

    [Space(20)]
    [SerializeField] private ParticleSystem dust;

    void Start()
    {
        click_data = new PointerEventData(EventSystem.current);
        click_results = new List<RaycastResult>();
    }

    void Update()
    {
        if (InGameMasters_LevelFlowController.instance == null)
        {
            return;
        }

        // Only a paused state blocks building, so the builder also runs in flow states other than
        // InGame.
        if (InGameMasters_LevelFlowController.instance.state == InGameMasters_LevelFlowController.InGameStates.PausedGame)
        {
            return;
        }

        CursorFollowMouse();
        // Must run before BuildMachine so the state machine sees this frame's boundary crossing.
        ChangeMousePositionState();
        BuildMachine();
    }

    void BuildMachine()
    {
        switch (builderState)
        {
            case MouseState.Idle:
                Cursor_Actions();

                break;

            case MouseState.DraggingPieceOnMenu:
                // The prefab is spawned only on the frame the cursor crosses onto the field.
                // Otherwise, releasing the button over the menu cancels the drag with error
                // feedback.
                if (changeState == true && currentMousePosition == MousePosition.OnField)
                {
                    CursorChangeVisualState(false);
                    objectBeingPlaced = Instantiate(currentPiece.pieceToSpawn);
                    builderState = MouseState.DraggingPieceOnField;

                    changeState = false;
                }

                else
                {
                    if (Input.GetMouseButton(0) == false)
                    {
                        CursorChangeVisualState(false);
                        objectBeingPlaced = null;
                        currentPiece = null;

                        PlaceTrack_Fail();
                        builderState = MouseState.Idle;
                    }
                }

                break;

            case MouseState.DraggingPieceOnField:
                if (changeState == true)
                {
                    if (currentMousePosition == MousePosition.OnMenu)
                    {
                        // Dragging back over the menu destroys the instance, and crossing out
                        // again spawns a fresh one.
                        CursorChangeVisualState(true);
                        if (objectBeingPlaced != null)
                        {
                            Destroy(objectBeingPlaced);
                        }
                        builderState = MouseState.DraggingPieceOnMenu;

                        changeState = false;
                        break;
                    }
                }

                MoveRailOnWorldAndClamp();

                // Releasing the button only switches state; the placement itself is resolved on
                // the next frame.
                if (Input.GetMouseButton(0) == false)
                {
                    builderState = MouseState.PlacingPiece;
                }

                break;

            case MouseState.PlacingPiece:
                // Idle is restored first, so the builder returns to Idle whether placement
                // succeeds or fails.
                builderState = MouseState.Idle;

                if (CheckIfTrackCanBePlacedOnField() == true)
                {
                    // On success the instance stays in the scene as a placed piece; only the local
                    // references are cleared.
                    objectBeingPlaced = null;
                    currentPiece = null;
                    PlaceTrack_Success();
                }

                else
                {
                    Destroy(objectBeingPlaced);
                    objectBeingPlaced = null;
                    currentPiece = null;
                    PlaceTrack_Fail();
                }
                break;
        }
    }

    void PlaceTrack_Fail()
    {
        CameraFollow.instance.DoErrorShakeCamera();
        sound.Play("Error");
    }

    void PlaceTrack_Success()
    {
        sound.Play("Place");
    }

    public void PlacePiece(string pieceID)
    {
        currentPiece = null;

        // Array.Find returns null when no entry has this id, and then nothing happens and no
        // feedback is given.
        currentPiece = System.Array.Find(allPieces, (pieces) => pieces.id == pieceID);

        if (currentPiece == null)
        {
            return;
        }

        // A used-up piece kind gives the error shake and sound instead of starting a drag.
        if (currentPiece.amountOfPiece <= 0)
        {
            PlaceTrack_Fail();
            return;
        }

        CursorChangeVisualState(true);
        builderState = MouseState.DraggingPieceOnMenu;

        sound.Play("Click");
    }

    void MoveRailOnWorldAndClamp()
    {
        if (objectBeingPlaced == null)
        {
            return;
        }

        previusWorldPosition = currentWorldPosition;

        Vector3 mousePos = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(mousePos);
        RaycastHit hit;

        // Casts up to 300 units against placeMask and ignores triggers. With no hit, the piece
        // stays at its last snapped position.
        if (Physics.Raycast(ray, out hit, 300f, placeMask, QueryTriggerInteraction.Ignore))
        {
            currentWorldPosition = hit.point;
            currentWorldPosition.y = placeHeight;

            // Snaps to 10-unit cells centred on odd multiples of 5. For example, x=13 gives
            // (13-5)/10=0.8, which rounds to 1 and yields 15. Mathf.Round rounds halves to even,
            // so x=10 gives 0.5→0→5 and x=20 gives 1.5→2→25.
            currentWorldPosition.x = Mathf.Round((currentWorldPosition.x - 5) / 10f) * 10f + 5;
            currentWorldPosition.z = Mathf.Round((currentWorldPosition.z - 5) / 10f) * 10f + 5;

            objectBeingPlaced.transform.position = currentWorldPosition;

            // The placing sound plays only when the piece moves into a new cell.
            if (currentWorldPosition != previusWorldPosition)
            {
                sound.Play("Placing");
            }
        }
    }

    bool CheckIfTrackCanBePlacedOnField()
    {
        if (objectBeingPlaced == null)
        {
            return false;
        }

        // Lowered before the overlap test, so it compares at the same height as placed pieces.
        // Unity's Vector3 == treats near-equal positions as equal.
        objectBeingPlaced.transform.position -= Vector3.up * placeHeight;

        foreach (TrackBuilder_PlaceableTrack p in placedObjects)
        {
            if (p.gameObject.transform.position == objectBeingPlaced.transform.position)
            { 
                return false;
            }
        }

        TrackBuilder_PlaceableTrack currentBeingPlacedScript = objectBeingPlaced.GetComponent<TrackBuilder_PlaceableTrack>();

        if (currentBeingPlacedScript.GetIfCanBePlacedNextToOtherPiece() == false)
        {
            return false;
        }

        // Runs after the overlap and neighbour checks, so a piece rejected by those never reaches
        // this call.
        if (currentBeingPlacedScript.TryToAddPieceToCurrentRail() == false)
        {
            return false;
        }

        currentBeingPlacedScript.PlacingFeedback();

        dust.transform.position = objectBeingPlaced.transform.position;
        dust.Play();

        placedObjects.Add(currentBeingPlacedScript);

        // The count is spent only on a successful placement. The icon stays fully opaque while
        // pieces remain and drops to alpha 0.1 at zero.
        currentPiece.amountOfPiece--;
        currentPiece.amountDisplayer.text = "x" + currentPiece.amountOfPiece.ToString();
        currentPiece.imangeRenderer.color = currentPiece.amountOfPiece > 0 ? new Color(currentPiece.imangeRenderer.color.r, currentPiece.imangeRenderer.color.g, currentPiece.imangeRenderer.color.b, 1f) : new Color(currentPiece.imangeRenderer.color.r, currentPiece.imangeRenderer.color.g, currentPiece.imangeRenderer.color.b, 0.1f);

        return true;
    }

    void CursorFollowMouse()
    {
    }

    void CursorChangeVisualState(bool visible)
    {
    }

    bool GetIfMouseOnMenu()
    {
        Vector2 anchoredPosition;
        // A null camera is the form used for a Screen Space Overlay canvas; the mouse is converted
        // into uiBase's local space and tested against its rect.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiBase, Input.mousePosition, null, out anchoredPosition);

        return uiBase.rect.Contains(anchoredPosition);
    }

    void ChangeMousePositionState()
    {
        changeState = false;

        previusMousePosition = currentMousePosition;

        currentMousePosition = GetIfMouseOnMenu() == true ? MousePosition.OnMenu : MousePosition.OnField;

        if (currentMousePosition != previusMousePosition)
        {
            changeState = true;
        }
    }

    void Cursor_Actions()
    {
        // Acts only on the press frame. It raycasts the UI and presses the first hit that has a
        // UI_GameButton, ignoring any later hits.
        if (Input.GetMouseButtonDown(0))
        {
            click_data.position = Input.mousePosition;
            click_results.Clear();
            raycaster.Raycast(click_data, click_results);

            foreach (RaycastResult result in click_results)
            {
                UI_GameButton button = result.gameObject.GetComponent<UI_GameButton>();

                if (button == null)
                {
                    continue;
                }

                button.OnPress();
                return;
            }
        }
    }

    /// <summary>
    /// Assigns by position, so values needs at least as many entries as allPieces and in the same
    /// order. The stage manager sends seven counts: curve A to D, then straight A, B and X.
    /// </summary>
    public void SetStageStageValues(int[] values)
    {
        for (int i = 0; i < allPieces.Length; i++)
        {
            allPieces[i].amountOfPiece = values[i];
            allPieces[i].amountDisplayer.text = "x" + allPieces[i].amountOfPiece.ToString();
            allPieces[i].imangeRenderer.color = allPieces[i].amountOfPiece > 0 ? new Color(allPieces[i].imangeRenderer.color.r, allPieces[i].imangeRenderer.color.g, allPieces[i].imangeRenderer.color.b, 1f) : new Color(allPieces[i].imangeRenderer.color.r, allPieces[i].imangeRenderer.color.g, allPieces[i].imangeRenderer.color.b, 0.1f);

        }
    }
}

/// <summary>
/// Per-kind inspector data: id is matched by PlacePiece, and amountOfPiece is the remaining count
/// shown as "x" plus the number.
/// </summary>
[System.Serializable]
public class TrackBuilder_TrackPiecesData
{
    public string id;
    public int amountOfPiece;
    public TextMeshProUGUI amountDisplayer;

    [Space(20)]
    public Sprite uiImage;
    public Image imangeRenderer;
    public GameObject pieceToSpawn;
}
