/*
 * Drives a clickable lever. A click, by mouse or through TriggerLeverFromScript, flips its side,
 * fires the configured actions and starts an animation that Update plays frame by frame. That
 * animation eases a 0 to 1 progress through a curve to rotate the lever, the optional sign and the
 * optional human between two poses. A single-use lever locks after its first click or after
 * MakeLeverNotUsable, and later clicks only play a short stuck wobble. Hovering widens the outline
 * on the second material, and MakeLeverUsableAgain resets everything to the starting pose.
 */
using UnityEngine;
using UnityEngine.Events;

public class TrainControl_TrainInteraction_Lever : MonoBehaviour
{
    #region ****** action to trigger ******
    /// <summary>
    /// When false, the lever locks after its first successful click.
    /// </summary>
    [Header("ACTION TO TRIGGER"),SerializeField] private bool multiUse;
    /// <summary>
    /// When set, a click does not call SetHasPlayerDidSomething.
    /// </summary>
    [SerializeField] private bool ignoreAction;
    [SerializeField] private UnityEvent actions;
    [Space(20f)][SerializeField] public UnityEvent onHover;
    [SerializeField] public UnityEvent onExit;
    /// <summary>
    /// Set by a single-use click or MakeLeverNotUsable; blocks hover feedback and turns clicks into
    /// the stuck wobble.
    /// </summary>
    private bool wasUsed;
    #endregion

    #region ****** feedback ******
    [Space(20f)][Header("FEEDBACK")][SerializeField] private Human_LeverHuman leverHuman;
    [SerializeField] private Transform lever;
    [SerializeField] private Transform[] leverPositions;
    [SerializeField] private Renderer rendo;
    [Space(5f)][SerializeField] private Transform sign;
    [SerializeField] private Transform[] signPositions;
    #endregion

    #region ****** lever ******
    [Space(10f)][SerializeField] private AnimationCurve moveLeverCurve;
    [SerializeField] private AnimationCurve stuckLeverCurve;
    /// <summary>
    /// Curve for the running animation, set to moveLeverCurve or stuckLeverCurve on each click.
    /// </summary>
    private AnimationCurve leverAnimationCurve;

    [Space(10f)] [SerializeField] private AudioSource source;
    #endregion

    #region ****** DLC ******
    [Space(30f)][Header("DLC")][SerializeField] private Mesh vipLever;
    #endregion



    private string linePropertyName = "_OutlineWidth";
    private float lineSize = 0.35f;
    private bool moveLever;

    private bool onLeft;
    private float speed = 2f;
    /// <summary>
    /// start is the current progress from pose 0 to pose 1, and target is where it heads; both
    /// begin at 0.
    /// </summary>
    private float target;
    private float start;


    private void Start()
    {
        //Set Starting position ------------
        lever.rotation = Quaternion.Lerp(leverPositions[0].rotation, leverPositions[1].rotation, start);
        if (sign != null) sign.rotation = Quaternion.Lerp(signPositions[0].rotation, signPositions[1].rotation, start);

        CheckIfShouldUseVIPLever();
    }

    private void Update()
    {
        //Feedback for player
        MoveLeverFeedback();
    }


    #region ****** Feedback ******
    private void MoveLeverFeedback()
    {
        if (!moveLever) return;

        // Progress moves linearly at 2 per second, so a full 0 to 1 swing takes 0.5 s; the curve
        // then shapes the motion.
        start = Mathf.MoveTowards(start, target, speed * Time.deltaTime);
        float x = leverAnimationCurve.Evaluate(start);

        lever.rotation = Quaternion.Lerp(leverPositions[0].rotation, leverPositions[1].rotation, x);
        if (sign != null) sign.rotation = Quaternion.Lerp(signPositions[0].rotation, signPositions[1].rotation, x);

        if (leverHuman != null) leverHuman.MoveLever(x);

        // MoveTowards lands exactly on target, so the animation stops there.
        moveLever = start != target;
    }
    #endregion

    #region ****** Mouse Management ******
    private void OnMouseEnter()
    {
        // Hover feedback appears only while unpaused and before the lever is used.
        if (GM_PauseR.instance.pauseState != GM_PauseR.PauseState.Unpaused) return;

        if (wasUsed) return;
        // The renderer needs at least two materials; the second one's outline width marks the
        // hover.
        rendo.materials[1].SetFloat(linePropertyName, lineSize);

        onHover.Invoke();
        Sound_SoundPlayer.instance.Play("Stage_Hoover");
    }

    private void OnMouseExit()
    {
        // Clears the hover outline without checking pause or use.
        rendo.materials[1].SetFloat(linePropertyName, 0f);

        onExit.Invoke();
    }

    private void OnMouseDown()
    {
        if (GM_PauseR.instance.pauseState != GM_PauseR.PauseState.Unpaused) return;

        if (wasUsed)
        {
            // A used lever wobbles from its current end without firing actions: on the left it
            // goes from 1 to 0.6, on the right from 0 to 0.4.
            start = onLeft ? 1f : 0f;
            target = onLeft ? 0.6f : 0.4f;

            leverAnimationCurve = stuckLeverCurve;
            moveLever = true;

            return;
        }

        if (!multiUse) wasUsed = true;

        onLeft = !onLeft;

        // Heads to the opposite end; any start other than exactly 0, such as mid-swing, targets 0.
        target = start == 0f ? 1f : 0f;
        leverAnimationCurve = moveLeverCurve;

        moveLever = true;

        source.Play();
        actions.Invoke();
        onExit.Invoke();

        if (!ignoreAction) GM_PlayerData.instance.SetHasPlayerDidSomething();
    }
    #endregion

    #region ****** outside functions ******
    public void MakeLeverNotUsable()
    {
        // Called from the trigger when a Trolley enters; multi-use levers ignore it.
        if (multiUse) return;
        wasUsed = true;
    }

    public void MakeLeverUsableAgain()
    {
        // Cancels any animation and snaps to pose 0 with target 1, so the next click swings toward
        // pose 1 and sets onLeft.
        moveLever = false;

        onLeft = false;

        start = 0f;
        target = 1f;

        wasUsed = false;
        lever.rotation = Quaternion.Lerp(leverPositions[0].rotation, leverPositions[1].rotation, start);
        if (sign != null) sign.rotation = Quaternion.Lerp(signPositions[0].rotation, signPositions[1].rotation, start);
    }

    public void TriggerLeverFromScript()
    {
        // Passes the same pause and used checks as a mouse click.
        OnMouseDown();
    }
    #endregion

    private void CheckIfShouldUseVIPLever()
    {
        // The VIP mesh needs ownership, the option enabled and a mesh assigned; rendo's object
        // must carry a SkinnedMeshRenderer.
        if (!GM_PlayerData.instance.playerHasVipLever) return;
        if (!GM_PlayerData.instance.useVIPLever) return;

        if (vipLever == null) return;

        rendo.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh = vipLever;
    }

    /// <summary>
    /// Only matters before Start, where the mesh swap happens.
    /// </summary>
    public void SetVipLever(Mesh lever)
    {
        vipLever = lever;
    }
}
