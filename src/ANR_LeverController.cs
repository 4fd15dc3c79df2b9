/*
 * Turns vertical mouse drags into a lever value from -1 to 1 and rotates the lever model between
 * two reference poses to match. A click starts a drag only while the stage is in Drive, the
 * trolley is not braking and the lever is not Waiting. While the button is held, the mouse sets a
 * target that Update eases toward, and releasing snaps the value. The stage manager calls
 * BlockMovement and UnlockMovement around stops, StopLever drives the lever back to the centre,
 * and pausing ends a drag.
 */
using UnityEngine;

public class ANR_LeverController : MonoBehaviour, GM_Pauser_Actions
{
    public enum LeverStates { Idle, Moving, Breaking, Waiting }
    /// <summary>
    /// Waiting skips input and Update entirely, Breaking overrides smoothing, and Moving reads the
    /// mouse.
    /// </summary>
    public LeverStates state;

    [Header("LEVERER")]
    [Space(5)]
    [SerializeField] public float leverPosition;   // -1..1

    [SerializeField] private float mouseThreshold = 100f;   // pixels of mouse to reach full -1 or 1
    [SerializeField] private float smoothTime = 0.15f;      // how fast lever rotates
    [SerializeField] private float snapThreshold = 0.1f;    // closer than this snaps
    [SerializeField] private ANR_TrolleyMoventAndFeedback trolley;


    [Space(20)]
    [Header("Lever Setup")]
    [SerializeField] private Transform lever;
    [SerializeField] private Transform[] leverPositions;
    /// <summary>
    /// leverPosition remapped to 0..1 for blending between the two poses; 0.5 is the centre.
    /// </summary>
    private float normalizedMovement = 0.5f;
    private float currentMouse;
    private float startMouse;

    private float targetLeverPosition;
    private float startLeverPosition;
    /// <summary>
    /// Set to -1 or 1 once the drag's target has reached that extreme, and 0 otherwise;
    /// ReadMouseMovement uses it.
    /// </summary>
    private int movementLock;
    /// <summary>
    /// Velocity state owned by SmoothDamp. It is reset to zero wherever the lever is forced, so old
    /// momentum does not carry over.
    /// </summary>
    private float leverVelocity;

    [Header("Lever Feedback")]
    [SerializeField] private Renderer rendo;
    private string linePropertyName = "_OutlineWidth";
    private float lineSize = 0.0125f;

    private void OnMouseEnter()
    {
        // The renderer needs a second material with this property; hovering widens its outline.
        rendo.materials[1].SetFloat(linePropertyName, lineSize);
    }

    private void OnMouseExit()
    {
        // While dragging, the outline stays on even if the cursor leaves the lever.
        if (state == LeverStates.Moving)
        {
            return;
        }
        rendo.materials[1].SetFloat(linePropertyName, 0f);
    }

    private void OnMouseDown()
    {
        if (ANR_Manager.instance.stateState != ANR_Manager.StageStates.Drive)
        {
            return;
        }
        if (trolley.movementState == ANR_TrolleyMoventAndFeedback.MovementState.Breaking)
        {
            return;
        }

        if (state == LeverStates.Waiting)
        {
            return;
        }
        // The drag is relative: mouse movement is measured from this height and added to the lever
        // value at click time.
        startMouse = Input.mousePosition.y;
        startLeverPosition = leverPosition;

        movementLock = 0;

        GM_ControlManager.instance.MouseColor_SetMouseInstant(false);

        state = LeverStates.Moving;
    }


    void Update()
    {
        if (state == LeverStates.Waiting)
        {
            return;
        }
        switch (state)
        {
            case LeverStates.Moving:

                // Releasing snaps the current lever value rather than the target, then makes it
                // the target so smoothing stops there.
                if (!GM_ControlManager.instance.controls_MouseClick_Hold)
                {
                    rendo.materials[1].SetFloat(linePropertyName, 0f);
                    SnapLever();
                    GM_ControlManager.instance.MouseColor_SetMouseInstant(true);
                    state = LeverStates.Idle;
                    return;
                }
                else
                {
                    ReadMouseMovement();
                }
                break;
            case LeverStates.Breaking:
                // Moves linearly to zero at 5 units per second, so from 1 it takes 0.2 s. It
                // returns before the SmoothDamp step and stays Breaking until ResumeLever.
                leverPosition = Mathf.MoveTowards(leverPosition, 0f, 5f * Time.deltaTime);
                normalizedMovement = (leverPosition + 1f) / 2f;
                lever.localRotation = Quaternion.Lerp(
                       leverPositions[0].localRotation,
                       leverPositions[1].localRotation,
                       normalizedMovement
                        );
                return;


        }



        // Smooth lever motion
        leverPosition = Mathf.SmoothDamp(
            leverPosition,
            targetLeverPosition,
            ref leverVelocity,
            smoothTime
        );

        // Clamp to [-1,1]
        leverPosition = Mathf.Clamp(leverPosition, -1f, 1f);
        // Convert to normalized [0,1] and rotate lever transform
        normalizedMovement = (leverPosition + 1f) / 2f;
        // normalizedMovement 0 gives leverPositions[0]'s pose and 1 gives leverPositions[1]'s; for
        // example, leverPosition -0.5 maps to 0.25 of the way.
        lever.localRotation = Quaternion.Lerp(
            leverPositions[0].localRotation,
            leverPositions[1].localRotation,
            normalizedMovement
        );
    }

    private void ReadMouseMovement()
    {
        currentMouse = Input.mousePosition.y;
        // With the default threshold of 100, dragging 50 pixels up from a start value of 0 gives
        // 0.5; 100 pixels or more reaches 1.
        float mouseDelta = (currentMouse - startMouse) / mouseThreshold;
        float desired = Mathf.Clamp(startLeverPosition + mouseDelta, -1f, 1f);

        // Once the target has hit an extreme, values lying further toward that extreme than the
        // current lever position are ignored. Only movement back toward the other side updates the
        // target.
        if (movementLock == -1 && desired < leverPosition)
        {
            return;
        }

        if (movementLock == 1 && desired > leverPosition)
        {
            return;
        }
        // The lock is recomputed from each accepted value, so moving back inside the range clears
        // it.
        if (desired <= -1f) { movementLock = -1; }
        else if (desired >= 1f) { movementLock = 1; }
        else { movementLock = 0; }

        targetLeverPosition = desired;
        // Snap target if near extremes
        SnapLever(ref targetLeverPosition);
    }

    private void SnapLever()
    {
        SnapLever(ref leverPosition);
        targetLeverPosition = leverPosition;
    }
    /// <summary>
    /// The centre band is twice as wide as the end bands. With snapThreshold 0.1, 0.15 becomes 0,
    /// 0.93 becomes 1, -0.95 becomes -1, and 0.5 is left alone.
    /// </summary>
    private void SnapLever(ref float value)
    {
        if (Mathf.Abs(value) < snapThreshold * 2f)
        {
            value = 0f;
            return;
        }
        if (Mathf.Abs(value - 1f) < snapThreshold)
        {
            value = 1f;
            return;
        }
        if (Mathf.Abs(value + 1f) < snapThreshold)
        {
            value = -1f;
        }
    }

    /// <summary>
    /// Also sets the target to zero, so after ResumeLever returns to Idle the smoothing keeps the
    /// lever centred.
    /// </summary>
    public void StopLever()
    {
        targetLeverPosition = 0f;
        leverVelocity = 0f;
        rendo.materials[1].SetFloat(linePropertyName, 0f);
        GM_ControlManager.instance.MouseColor_SetMouseInstant(true);
        state = LeverStates.Breaking;
    }

    public void ResumeLever()
    {
        state = LeverStates.Idle;
    }
    /// <summary>
    /// Centres the lever instantly, without smoothing, and parks it in Waiting, where Update and
    /// clicks are ignored until UnlockMovement.
    /// </summary>
    public void BlockMovement()
    {
        leverPosition = 0f;
        targetLeverPosition = 0f;
        leverVelocity = 0f;
        normalizedMovement = 0.5f;
        lever.localRotation = Quaternion.Lerp(
           leverPositions[0].localRotation,
           leverPositions[1].localRotation,
           normalizedMovement
       );
        rendo.materials[1].SetFloat(linePropertyName, 0f);

        GM_ControlManager.instance.MouseColor_SetMouseInstant(true);

        state = LeverStates.Waiting;
    }

    public void UnlockMovement()
    {
        state = LeverStates.Idle;
    }

    /// <summary>
    /// Ends any drag without the snap step, leaving the target where the drag last put it.
    /// </summary>
    void GM_Pauser_Actions.Game_Paused()
    {
        state = LeverStates.Idle;
        GM_ControlManager.instance.MouseColor_SetMouseInstant(true);
    }
    void GM_Pauser_Actions.Game_Un_Pause() { }

    /// <summary>
    /// Registers with the pause system while enabled; GM_PauseR.instance must already exist when
    /// this object is enabled.
    /// </summary>
    private void OnEnable() => GM_PauseR.instance.PauseActions_EnterList(this);
    private void OnDisable() => GM_PauseR.instance.PauseActions_ExitList(this);

}
