/*
 * Drives the runner through a state machine: intro animation, running with click-driven lane
 * changes, death, then the win walk and celebration. Update does nothing while the level flow is
 * missing or paused, or while the global state is OnLoad. Running reads a click and starts a lane
 * change, ChangingLane lerps between lane transforms and returns to Running when it arrives, and
 * trigger contact with "Trolley" or "Harm" switches to Dead and reports to TPS_GlobalController.
 * LateUpdate leans the spine, head and body bones toward a target angle set by lane changes, on
 * top of the pose the Animator has applied that frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TPS_PlayerMovement : MonoBehaviour
{
    private enum PlayerStates {TriggerIntro, OnIntro, Running, ChangingLane, Dead, Win, Celebration}
    [SerializeField] private PlayerStates state;

    [Space(10)]
    [Header("== Player Position ==")]
    [Space(5)]
    [SerializeField] private int currentPosition_Index = 1;
    private int targetPosition_Index;
    [SerializeField] private Transform[] positions;

    [Space(10)]
    [Header("== Player Movement ==")]
    [Space(5)]
    [SerializeField] private float movementSpeed = 0.5f;
    [SerializeField] private float screenCenterTH = 0.05f;
    private Vector3 currentPosition;
    private Vector3 targetposition;
    private float movementCounter;

    [Space(10)]
    [Header("== Player Feedback ==")]
    [Space(5)]
    [SerializeField] private Animator anim;
    [SerializeField] private Transform spineBone;
    [SerializeField] private Transform headBone;
    [SerializeField] private Transform bodyBone;
    [SerializeField] private float boneEuler;
    [SerializeField] private float boneMovementSpeed = 35;

    private float boneRotTarget;
    private bool speedStarted;


    [Space(10)]
    [SerializeField] private ParticleSystem coinDrop;
    [SerializeField] private TPS_PlayerDeadEffects deadEffect;

    [SerializeField] private Sound_SoundPlayer soundPlayer;

    /// <summary>
    /// Sixteen toggles 0.1 s apart give a blink of about 1.6 s, with coin_I_Frame set throughout.
    /// </summary>
    private int iterations = 16;
    private float betweenIteration = 0.1f;
    private int iterationCounter;
    private float betweenCounter;

    /// <summary>
    /// TPS_GlobalController.RemoveCoins returns early while this is true.
    /// </summary>
    [HideInInspector] public bool coin_I_Frame;

    [SerializeField] private GameObject mesh;
    void Start()
    {
        // Both indices start equal, so the first click moves one lane from the starting lane.
        targetPosition_Index = currentPosition_Index;
        anim.Play("Idle");
    }

    void Update()
    {
        if (InGameMasters_LevelFlowController.instance == null)
        {
            return;
        }

        if(InGameMasters_LevelFlowController.instance.state == InGameMasters_LevelFlowController.InGameStates.PausedGame)
        {
            return;
        }

        if(TPS_GlobalController.instance.state == TPS_GlobalController.TPS_GameStates.OnLoad)
        {
            return;
        }

        switch (state)
        {
            case PlayerStates.TriggerIntro:
                anim.Play("Intro");
                state = PlayerStates.OnIntro;
                break;
            case PlayerStates.OnIntro:
                // normalizedTime counts plays of the clip, so 1 means Intro has played once; the
                // speed target is raised at 0.85, before the switch to Run at 1.
                bool isOnAnimation = anim.GetCurrentAnimatorStateInfo(0).IsName("Intro");
                bool animationEnded = anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
                bool animationEndedEarly = anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.85f;

                if (isOnAnimation && animationEnded)
                {
                    TPS_GlobalController.instance.ChangeState(TPS_GlobalController.TPS_GameStates.Running);

                    anim.Play("Run");
                    FindObjectOfType<TPS_CameraFollow>().ChangeCamSpeed();

                    state = PlayerStates.Running;
                }

                // speedStarted makes ChangeSpeedStage(1) run only once.
                if (animationEndedEarly && !speedStarted)
                {
                    TPS_GlobalController.instance.ChangeSpeedStage(1);
                    speedStarted = true;
                }

                break;
            case PlayerStates.Running:
                anim.SetFloat("Speed", TPS_GlobalController.instance.globalSpeedMultiplier);

                GetMovement();
                break;
            case PlayerStates.ChangingLane:
                // Clicks are not read in this state, so each lane change finishes before the next
                // can start.
                bool success = DoMovement();

                if (success)
                {
                    currentPosition_Index = targetPosition_Index;
                    boneRotTarget = 0;

                    state = PlayerStates.Running;
                }
                break;
            case PlayerStates.Dead:
                break;
            case PlayerStates.Win:
                DoMovement();
                anim.SetFloat("Speed", TPS_GlobalController.instance.globalSpeedMultiplier);
                break;
            case PlayerStates.Celebration:
                break;
        }
    }

    private void LateUpdate()
    {
        // The lean moves at boneMovementSpeed degrees per second; reaching ±10 at speed 35 takes
        // about 0.29 s.
        boneEuler = Mathf.MoveTowards(boneEuler, boneRotTarget, boneMovementSpeed * Time.deltaTime);

        // Spine pitch is three times the lean and the head gets half of the spine rotation: at
        // boneEuler 10 the spine gets (30, 0, 10), the head (15, 0, 5) and the body (0, 0, 10).
        Vector3 spineRotation = Vector3.right * boneEuler * 3f;
        Vector3 bodyRotation = Vector3.forward * boneEuler;

        spineBone.localEulerAngles = spineRotation + bodyRotation;
        headBone.localEulerAngles = (spineRotation + bodyRotation) * 0.5f;
        bodyBone.localEulerAngles = bodyRotation;
    }
    void GetMovement()
    {
        if (!GM_ControlManager.instance.controls_MouseClick)
        {
            return;
        }

        Vector2 mousePos = Input.mousePosition;

        float rawCenterVal = Camera.main.WorldToScreenPoint(transform.position).x;

        // Dividing by the screen width makes the dead zone a fraction of the screen: at width 1000
        // with screenCenterTH 0.05, clicks within 50 pixels of the runner do nothing.
        float newVal = (mousePos.x - rawCenterVal) / Screen.width;

        if (Mathf.Abs(newVal) < screenCenterTH)
        {
            return;
        }
        else
        {
            // A click moves one lane toward the clicked side; the clamp keeps the index inside
            // positions, so a click beyond the edge lane does nothing.
            if (newVal < 0)
            {
                targetPosition_Index--;
            }

            if (newVal > 0)
            {
                targetPosition_Index++;
            }

            targetPosition_Index = Mathf.Clamp(targetPosition_Index, 0, positions.Length - 1);

            if (targetPosition_Index == currentPosition_Index)
            {
                return;
            }

            movementCounter = 0;
            currentPosition = transform.localPosition;
            targetposition = positions[targetPosition_Index].localPosition;
            // The lean target is +10 when moving to a lower index and -10 when moving to a higher
            // one.
            boneRotTarget = currentPosition_Index > targetPosition_Index ? 10 : -10;

            state = PlayerStates.ChangingLane;
        }
    }

    bool DoMovement()
    {
        // With movementSpeed 0.5 a lane change takes 2 s; the clamp makes the counter reach
        // exactly 1, so the equality test can succeed.
        movementCounter += Time.deltaTime * movementSpeed;
        movementCounter = Mathf.Clamp01(movementCounter);

        transform.localPosition = Vector3.Lerp(currentPosition, targetposition, movementCounter);

        return movementCounter == 1;
    }

    public void DropCoins(bool hasCoins)
    {
        // The stumble and blink run even with no coins; only the particle burst needs coins.
        StartCoroutine(CoinDropBlink());

        if (!hasCoins)
        {
            return;
        }

        coinDrop.Play();
    }

    private IEnumerator CoinDropBlink()
    {
        anim.Play("Stumble");
        // The speed target drops to 0.7 for the blink and goes back to 1 at its end; after death
        // or a win ChangeSpeedStage ignores both calls.
        TPS_GlobalController.instance.ChangeSpeedStage(0.7f);

        coin_I_Frame = true;

        betweenCounter = betweenIteration;
        iterationCounter = iterations;

        while (iterationCounter > 0)
        {
            betweenCounter -= Time.deltaTime;

            while (betweenCounter < 0 && iterationCounter > 0)
            {
                mesh.gameObject.SetActive(!mesh.gameObject.activeSelf);
                iterationCounter--;
                betweenCounter += betweenIteration;
            }

            yield return null;
        }

        mesh.gameObject.SetActive(true);
        coin_I_Frame = false;
        TPS_GlobalController.instance.ChangeSpeedStage(1);
    }

    /// <summary>
    /// Zeroes the lean at once instead of easing it as LateUpdate does, so the death animations
    /// start from an unleaned pose.
    /// </summary>
    private void ResetRotoBones()
    {
        boneRotTarget = 0;
        boneEuler = 0;

        Vector3 spineRotation = Vector3.right * boneEuler * 3f;
        Vector3 bodyRotation = Vector3.forward * boneEuler;

        spineBone.localEulerAngles = spineRotation + bodyRotation;
        headBone.localEulerAngles = (spineRotation + bodyRotation) * 0.5f;
        bodyBone.localEulerAngles = bodyRotation;
    }

    void OnTriggerEnter(Collider col)
    {
        // Once Dead, no further hit is handled.
        if(state == PlayerStates.Dead)
        {
            return;
        }

        switch (col.transform.tag)
        {
            case "Trolley":

                // The trolley's own reaction runs before the player's death effects and the report
                // to TPS_GlobalController.
                col.transform.GetComponent<TPS_Harm_Trolley>().TrolleyCollitionStuff();

                state = PlayerStates.Dead;

                ResetRotoBones();

                anim.Play("RunOver");
                anim.Play("Hit");

                soundPlayer.Play("Splat");
                soundPlayer.Play("Hit");

                deadEffect.TriggerExplotion();
                TPS_GlobalController.instance.PlayerDied();
                break;
            case "Harm":

                state = PlayerStates.Dead;

                ResetRotoBones();
                // Places the runner 4 units along -z from the nearest point on the obstacle's
                // bounds.
                transform.position = col.ClosestPointOnBounds(transform.position) + Vector3.back * 4;

                anim.Play("Hit");
                soundPlayer.Play("Hit");
                deadEffect.TriggerCollition();
                TPS_GlobalController.instance.PlayerFell();
                break;
        }
    }

    public void ActivateWon()
    {
        // The Win case in Update reuses DoMovement to walk the runner from its current spot to
        // lane 1.
        targetPosition_Index = 1;
        movementCounter = 0;
        currentPosition = transform.localPosition;
        targetposition = positions[targetPosition_Index].localPosition;
        boneRotTarget = 0;

        state = PlayerStates.Win;
    }

    /// <summary>
    /// Celebration does nothing in Update, so the runner stays where the win walk left it.
    /// </summary>
    public void ActivatePlayerCelebration()
    {
        anim.Play("Celebrate");

        state = PlayerStates.Celebration;
    }
}
