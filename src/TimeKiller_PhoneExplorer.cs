/*
 * Lets the player drag the phone's tuit list and tells the emotion manager which tuit is being
 * read. GiveValuesToScroller stores the tuits and their end offsets from the scroller. It must run
 * before gameRunning is set, since each running frame indexes allTuits. Each in-game frame, a drag
 * that starts inside the screen rect moves the scroller, and ClampMovement keeps the first and
 * last tuits within their limits. When the scroller has moved, the tuit nearest the screen centre
 * is passed on, or null if it is not fully on screen.
 */
using UnityEngine;

public class TimeKiller_PhoneExplorer : MonoBehaviour
{
    //If on, cellphone explorer works, if off, nothing works
    [HideInInspector]
    public bool gameRunning;

    [SerializeField] private RectTransform topLimit, bottomLimit;
    [Space(10)][SerializeField] private RectTransform scroller;
    [SerializeField] private RectTransform screen;
    [Space(10)][SerializeField] float scroll_MouseSpeed;
    [SerializeField] float scroll_WheelSpeed;
    [Space(10)][SerializeField] private TimeKiller_EmotionManager emotionManager;
    private TimeKiller_Phone_TUIT[] allTuits;

    //For The Mouse Drag
    private bool isDragging;
    private float lastMouseY;
    private float mouseOffsetY;

    //For Stuff that does shit
    private Vector2 bottomAndTopAdd;
    private Vector3 previusScrollerPosition;
    private Vector3 currentScrollerPosition;

    public void GiveValuesToScroller(TimeKiller_Phone_TUIT[] allTuits)
    {
        this.allTuits = allTuits;

        //BottomAndTop :] 
        float topTopper = Vector3.Distance(scroller.position, allTuits[0].GetTopperPosition());
        // Both offsets are straight-line distances, measured once from the positions at the time
        // of this call.
        float bottomTopper = Vector3.Distance(scroller.position, allTuits[allTuits.Length - 1].GetBottomPosition());

        bottomAndTopAdd = new Vector2(topTopper, bottomTopper);
    }

    private void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) {
            return;
        }
        if (!gameRunning) {
            return;
        }

        ScrollMouseMovement();
        ClampMovement();
        GetFocusedTuit();
    }

    #region Multiple Updaters
    private void ClampMovement()
    {
        // Clamping Time
        if (allTuits[0].GetTopperPosition().y < topLimit.position.y) {

            scroller.position = topLimit.position - Vector3.up * bottomAndTopAdd.x;
            return;
        }

        if (allTuits[allTuits.Length - 1].GetBottomPosition().y > bottomLimit.position.y) {

            scroller.position = bottomLimit.position + Vector3.up * bottomAndTopAdd.y;
            return;
        }
    }
    private void ScrollMouseMovement()
    {
        // Releasing the button ends the drag and skips the rest of this frame.
        if (Input.GetMouseButtonUp(0)) {

            isDragging = false;
            return;
        }

        // A drag starts only when the press lands inside the screen rect. Once dragging, the
        // pointer may leave the rect.
        if (Input.GetMouseButtonDown(0) && GetIfMouseOnScreen()) {

            TimeKiller_StageFlowControl.instance.feedbacks.soundPlayer.Play("Touch");

            isDragging = true;
            lastMouseY = Input.mousePosition.y;
        }

        if (isDragging) {

            // Pixel movement is scaled into anchored units. Example: the pointer rises 20 px with
            // scroll_MouseSpeed 1.5, so the scroller moves up 30.
            float deltaY = Input.mousePosition.y - lastMouseY;
            scroller.anchoredPosition += new Vector2(0f, deltaY * scroll_MouseSpeed);
            lastMouseY = Input.mousePosition.y;
        }

    }
    private void ScrollWheelMovement()
    {
        if (!GetIfMouseOnScreen()) {
            return;
        }

        float scrollWheel = Input.GetAxis("Mouse ScrollWheel");
        if (scrollWheel != 0f) {
            scroller.anchoredPosition += new Vector2(0f, scrollWheel * scroll_WheelSpeed);
        }
    }
    private bool GetIfMouseOnScreen()
    {
        // Convert Mouse Position to the local perspective of the screen.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(screen, Input.mousePosition, null, out Vector2 localMousePosition);

        // Check on if is in beetween all the things.
        return screen.rect.Contains(localMousePosition);
    }
    private void GetFocusedTuit() {

        //Early Shit
        previusScrollerPosition = currentScrollerPosition;
        currentScrollerPosition = scroller.position;
        // The search runs only on frames where the scroller's world position changed.
        if (currentScrollerPosition == previusScrollerPosition) {
            return;
        }

        emotionManager.SetCurrentTuit(SearchForCurrentTuitBeingWatched());
    }
    private TimeKiller_Phone_TUIT SearchForCurrentTuitBeingWatched()
    {
        //For Tracking The Closest To The Center Tuit
        int closestTuitToCenter = 0;
        float previusDistance = Mathf.Infinity;

        for (int i = 0; i < allTuits.Length; i++) {

            float distance = Vector3.Distance(screen.position, allTuits[i].GetTuitCenter());

            // The strict comparison keeps the earliest tuit when two are equally close.
            if (distance >= previusDistance) {
                continue;
            }

            closestTuitToCenter = i;
            previusDistance = distance;
        }

        bool topIn = IsRectTransformInside(allTuits[closestTuitToCenter].GetConsumptionPositions()[0]);
        bool bottomIn = IsRectTransformInside(allTuits[closestTuitToCenter].GetConsumptionPositions()[1]);

        // The tuit counts as read only when both of its consumption anchors lie inside the screen
        // rect.
        if (topIn && bottomIn) {
            return allTuits[closestTuitToCenter];
        }
        else {
            return null;
        }
    }
    #endregion

    #region Getters
    private bool IsRectTransformInside(RectTransform targetRect)
    {   
        RectTransformUtility.ScreenPointToLocalPointInRectangle(screen, targetRect.position, null, out Vector2 localTransformPosition);
        return screen.rect.Contains(localTransformPosition);
    }
    #endregion
}
