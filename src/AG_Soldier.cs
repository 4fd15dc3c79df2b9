/*
 * Drives one enemy of the shooting mini-game from spawn to removal. SetEnemy places it and picks
 * one of two per-frame state machines. One runs from positions[0] to positions[1] and then shoots;
 * the other plays a cover-exit clip in place and then shoots. Both alternate a Wait on the shared
 * timeCounter with a shot that damages the player. Kill_Soldier switches to a directional death
 * clip, after which the renderer blinks and the object is parked at hiddenPosition in Idle until
 * it is reused. Meanwhile a speed score falls from 100 and is read through GetSpeedScore.
 */
using UnityEngine;

//Enemy Mini-game
public class AG_Soldier : MonoBehaviour
{
    //STATES

    private Vector3 hiddenPosition = new Vector3(0, 666, 0);

    private enum RunNShootState { Run, Shoot, Wait } private RunNShootState runAndShoot_State;
    private enum CoverShootState { ExitCover, Shoot, Wait } private CoverShootState coverShoot_State;
    private enum GlobalState { Idle, RunNShoot, CoverShoot, DeadAnimation, Blink }
    [Header("--STATES--")]
    [Space(5)] [SerializeField] private GlobalState state;
    [SerializeField] private Renderer rendo;
    /// <summary>
    /// Chosen by the caller of SetEnemy: Run makes the soldier run and then shoot, while the other
    /// three play the matching cover clip and shoot in place.
    /// </summary>
    public enum Setup { Run, Right, Left, Down }
    private AG_Battle_Positions battlePosition;
    private bool isDead;
    private Vector3[] positions;

    //ANIMATIONS
    private string anim_Idle = "Idle";
    private string anim_Run = "Run";
    private string anim_Cover_Left = "Cover_Left";
    private string anim_Cover_Center = "Cover_Down";
    private string anim_Cover_Right = "Cover_Right";
    private string anim_Shoot = "Shoot";
    private string anim_Dead_L = "Dead_Left";
    private string anim_Dead_R = "Dead_Right";
    private string anim_Dead_F = "Dead_Front";
    private string anim_Dead_B = "Dead_Back";


    //OBJECTS
    [Space(10)]
    [Header("--OBJECTS--")]
    [Space(5)]
    [SerializeField] private Animator anim;
    [SerializeField] private GameObject flash;
    [SerializeField] private Sound_SoundPlayer soundPlayer;
    [SerializeField] private int blinkIterations = 8;

    private string animToCheck;

    //SPEEDS
    [Space(10)]
    [Header("--SPEEDS--")]
    [Space(5)]
    [SerializeField] private float run_Speed;
    [SerializeField] private float shoot_Cadence;
    [SerializeField] private float waitBeforeShoot;
    [SerializeField] private float waitBeforeAnything;
    private int blinkIterationCounter;
    /// <summary>
    /// Seconds per blink step; with blinkIterations at 8 the blink lasts 8 × 0.15 = 1.2 seconds.
    /// </summary>
    private float blinkT_Time = 0.15f;
    private float blinkT_Counter;


    //==============================
    //SPEED CONFIG VARIABLES
    //==============================
    private enum ScoreWaitStates { Wait, Count, GiveMinimun }
    private ScoreWaitStates scoreWaitStates;
    private float scoreWait = 0.5f;
    private float scoreWaitCounter;
    /// <summary>
    /// The speed score restarts at this value on each SetEnemy; score_MinimunScore is not assigned
    /// in this class, so the floor keeps its default of 0.
    /// </summary>
    private float score_MaximunScore = 100;
    private float score_MinimunScore;
    private float score_ScoreCounter;
    //==============================


    private float timeCounter;
    private void Update()
    {
        // Nothing runs, not even the score countdown, unless the level is in play and the
        // mini-game is not in its start, win, end or lose state.
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;
        switch (AG_Manager.instance.state)
        {
            case AG_Manager.GameStates.Start:
            case AG_Manager.GameStates.Win:
            case AG_Manager.GameStates.End:
            case AG_Manager.GameStates.Lose:
                return;
        }
        // Runs before the state switch, so the speed score keeps falling in every state, Idle and
        // dying included, while the game is running.
        ScoreCountDown();


        switch (state)
        {
            case GlobalState.RunNShoot:
                RunAndShoot_StateMachine();
                break;
            case GlobalState.CoverShoot:
                CoverShoot_StateMachine();
                break;
            case GlobalState.DeadAnimation:
                // Waits until the death clip picked in Kill_Soldier has played through once before
                // blinking starts.
                if (AnimationCheck(1, animToCheck))
                {
                    blinkIterationCounter = blinkIterations;
                    blinkT_Counter = blinkT_Time;
                    state = GlobalState.Blink;
                }
                break;
            case GlobalState.Blink:
                if (Blinkedin())
                {
                    // Parking the soldier out of view and playing Idle leaves it ready for the
                    // spawner to reuse; the GameObject itself stays active.
                    transform.position = hiddenPosition;
                    anim.Play(anim_Idle);
                    state = GlobalState.Idle;
                }
                break;
        }
    }
    /// <summary>
    /// Returns true once blinkIterations steps of blinkT_Time have passed. Each step flips the
    /// renderer: with 8 iterations the counter goes 7 (shown), 6 (hidden) and so on down to 1
    /// (shown), and reaching 0 ends the blink with the renderer left enabled.
    /// </summary>
    private bool Blinkedin()
    {
        blinkT_Counter -= Time.deltaTime;
        if (blinkT_Counter > 0) return false;

        blinkT_Counter = blinkT_Time;
        blinkIterationCounter--;
        if (blinkIterationCounter == 0)
        {
            return true;
        }
        if (blinkIterationCounter % 2 == 0) rendo.enabled = false;
        else rendo.enabled = true;

        return false;
    }
    /// <summary>
    /// After arrival the soldier alternates Wait and Shoot until Kill_Soldier changes the global
    /// state. The first Wait lasts waitBeforeAnything and each later one lasts shoot_Cadence.
    /// </summary>
    private void RunAndShoot_StateMachine()
    {
        switch (runAndShoot_State)
        {
            case RunNShootState.Run:
                if (Movement())
                {
                    // Y is zeroed so the soldier only turns about the vertical axis toward the
                    // player.
                    Vector3 dir = AG_Manager.instance.Get_PlayerPos() - transform.position;
                    dir.y = 0;
                    transform.rotation = Quaternion.LookRotation(dir);
                    anim.Play(anim_Idle);
                    soundPlayer.Play("Reload");
                    timeCounter = waitBeforeAnything;
                    runAndShoot_State = RunNShootState.Wait;
                }
                break;
            case RunNShootState.Wait:
                if (TimeCounter())
                {
                    runAndShoot_State = RunNShootState.Shoot;
                }
                break;
            case RunNShootState.Shoot:
                // Passing normalized time 0 restarts the Shoot clip on layer 0 even if it is
                // already playing, so every shot is shown.
                anim.Play(anim_Shoot, 0, 0);
                ShootPlayer();
                timeCounter = shoot_Cadence;
                runAndShoot_State = RunNShootState.Wait;
                break;
        }
    }
    private void CoverShoot_StateMachine()
    {
        switch (coverShoot_State)
        {
            case CoverShootState.ExitCover:
                // Stays here until the cover clip set in SetEnemy has finished playing.
                if (AnimationCheck(1, animToCheck))
                {
                    anim.Play(anim_Idle);
                    soundPlayer.Play("Reload");
                    timeCounter = waitBeforeShoot;
                    coverShoot_State = CoverShootState.Wait;
                }
                break;
            case CoverShootState.Wait:
                if (TimeCounter())
                {
                    coverShoot_State = CoverShootState.Shoot;
                }
                break;
            case CoverShootState.Shoot:
                anim.Play(anim_Shoot, 0, 0);
                ShootPlayer();
                timeCounter = shoot_Cadence;
                coverShoot_State = CoverShootState.Wait;
                break;
        }
    }
    private void ShootPlayer()
    {
        AG_Manager.instance.DamagePlayer();
        // The flash is only switched on here.
        flash.SetActive(true);
        soundPlayer.Play("Shot");
    }
    /// <summary>
    /// Resets every per-life field, so a pooled soldier can be reused after dying. Setup.Run needs
    /// positions to have at least two entries; the cover setups only read positions[0].
    /// </summary>
    public void SetEnemy(Setup setup, Vector3[] positions, AG_Battle_Positions battlePosition)
    {
        score_ScoreCounter = score_MaximunScore;
        scoreWaitCounter = scoreWait;
        scoreWaitStates = ScoreWaitStates.Wait;
        this.battlePosition = battlePosition;
        // Claims the battle position; Kill_Soldier releases it.
        battlePosition.isAvalable = false;
        rendo.enabled = true;

        this.positions = positions;
        // Both sub-machines are reset so a reused soldier starts from the beginning in whichever
        // mode it gets.
        runAndShoot_State = RunNShootState.Run;
        coverShoot_State = CoverShootState.ExitCover;
        isDead = false;



        transform.position = positions[0];
        Vector3 dir;
        switch (setup)
        {
            // Run faces along the path from positions[0] to positions[1] and returns early,
            // skipping the turn toward the player below; it turns to the player only after
            // arriving.
            case Setup.Run:
                dir = positions[1] - positions[0];
                dir.y = 0;
                transform.rotation = Quaternion.LookRotation(dir);
                anim.Play(anim_Run);
                state = GlobalState.RunNShoot;
                return;
            case Setup.Right:
                anim.Play(anim_Cover_Right);
                animToCheck = anim_Cover_Right;
                break;
            case Setup.Left:
                anim.Play(anim_Cover_Left);
                animToCheck = anim_Cover_Left;
                break;
            case Setup.Down:
                anim.Play(anim_Cover_Center);
                animToCheck = anim_Cover_Center;
                break;
        }

        // Cover setups face the player from the start.
        dir = AG_Manager.instance.Get_PlayerPos() - transform.position;
        dir.y = 0;
        transform.rotation = Quaternion.LookRotation(dir);
        state = GlobalState.CoverShoot;
    }
    /// <summary>
    /// Returns false and does nothing if the soldier is already dead, so a second hit neither plays
    /// another death nor adds to the kill count.
    /// </summary>
    public bool Kill_Soldier(Vector3 direction)
    {
        if (isDead) return false;

        // The direction is turned into the soldier's local space, so the angle below is measured
        // from the soldier's own forward about the up axis.
        direction = transform.InverseTransformDirection(direction.normalized);
        float angle = Vector3.SignedAngle(Vector3.forward, direction, Vector3.up);
        string animName;

        // Example: a direction equal to the soldier's forward gives 0° and Dead_Back. One along
        // its right gives +90° and Dead_Left, and one along its left gives −90° and Dead_Right.
        // Exactly ±135° or beyond gives Dead_Front.
        if (angle >= -45 && angle <= 45)
        {
            animName = anim_Dead_B;
        }
        else if (angle > 45 && angle < 135)
        {
            animName = anim_Dead_L;
        }
        else if (angle < -45 && angle > -135)
        {
            animName = anim_Dead_R;
        }
        else
        {
            animName = anim_Dead_F;
        }
        // Frees the battle position and stores the clip so that the DeadAnimation state in Update
        // can wait for it to finish.
        battlePosition.isAvalable = true;
        isDead = true;
        animToCheck = animName;
        anim.Play(animName);
        soundPlayer.Play("Die");
        soundPlayer.Play("Fall");
        soundPlayer.Play("Blood");
        GM_PlayerData.instance.AddToKillCount();
        state = GlobalState.DeadAnimation;
        return true;
    }

    private bool Movement()
    {
        transform.position = Vector3.MoveTowards(transform.position, positions[1], run_Speed * Time.deltaTime);

        // MoveTowards returns the target itself once it is within one step, so this passes on the
        // frame of arrival; it compares the lengths of the two vectors, not the vectors
        // themselves.
        if (transform.position.magnitude == positions[1].magnitude)
        {
            return true;
        }
        return false;
    }

    //animToCheck
    private bool AnimationCheck(float time, string animName)
    {
        // True only when the current state on layer 0 has the given name and its normalized time
        // has reached the threshold; callers pass 1, meaning one full play.
        bool normalize = anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= time;
        // The name check keeps the progress of the previous clip from counting before the newly
        // played one becomes current.
        bool isname = anim.GetCurrentAnimatorStateInfo(0).IsName(animName);
        bool result = normalize && isname;
        return result;
    }

    /// <summary>
    /// Counts the shared timeCounter down without resetting it; each caller sets it before entering
    /// a Wait state.
    /// </summary>
    private bool TimeCounter()
    {
        timeCounter -= Time.deltaTime;

        if (timeCounter > 0) return false;

        return true;
    }


    //==============================
    //SPEED CONFIGURATION FUNCTIONS
    //==============================
    public int GetSpeedScore()
    {
        // Floors the running score, e.g. 73.9 gives 73.
        return Mathf.FloorToInt(score_ScoreCounter);
    }
    /// <summary>
    /// Holds the score at its maximum for scoreWait (0.5 s), then lowers it by 5 per second. After
    /// 10 s of counting it is 100 − 50 = 50, and it reaches the floor of 0 after 20 s.
    /// </summary>
    private void ScoreCountDown()
    {
        switch (scoreWaitStates)
        {
            case ScoreWaitStates.Wait:
                scoreWaitCounter -= Time.deltaTime;
                if (scoreWaitCounter < 0)
                {
                    scoreWaitStates = ScoreWaitStates.Count;
                }
                break;
            case ScoreWaitStates.Count:
                score_ScoreCounter -= Time.deltaTime * 5;

                // Once below the floor the score is clamped to it; the state stays Count, so the
                // clamp repeats every frame.
                if(score_ScoreCounter < score_MinimunScore)
                {
                    scoreWaitStates = ScoreWaitStates.Count;
                    score_ScoreCounter = score_MinimunScore;
                }
                break;
            case ScoreWaitStates.GiveMinimun:

                break;
        }
    }

}
