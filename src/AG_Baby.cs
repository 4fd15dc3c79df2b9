/*
 * Runs the boss as a small state machine driven by Update: StartBaby sends it walking to the first
 * point, then it alternates between walking to a random point and standing for a random time.
 * StopBaby knocks it down once, and when the fall animation has played through, the win is
 * reported and it switches to crying. A speed score starts at 1000 and, after a half-second grace,
 * drains by 5 per second, so ten and a half seconds after StartBaby GetSpeedScore returns 950.
 */
using UnityEngine;

public class AG_Baby : MonoBehaviour
{
    #region ENUMS

    private enum States
    {
        Idle, Walk, Stand, Fall, Cry
    }
    /// <summary>
    /// Only Walk, Stand and Fall have work in Update; Idle and Cry do nothing each frame.
    /// </summary>
    [SerializeField] private States state;

    private enum ScoreWaitStates
    {
        Wait,
        Count,
        GiveMinimun
    }

    #endregion


    [SerializeField] private Collider cols;
    /// <summary>
    /// Set by the first StopBaby call and never cleared, so the fall happens once.
    /// </summary>
    private bool defeated;

    #region ANIMATIONS
    private string ani_Walk = "Walk";
    private string ani_Stand = "Stand";
    private string ani_Fell = "Fell";
    private string ani_Cry = "Cry";


    #endregion


    #region WALK
    [Space(10), Header("Anims")]
    [SerializeField] private Animator anim;
    [Space(10), Header("Walk")]
    [SerializeField] private Transform baby;
    [SerializeField] private Transform[] positions;
    private Vector3 walkPos;
    [SerializeField] private float walkSpeed = 2f;

    #endregion

    #region STAND
    [Space(5), Header("Stand")]
    [SerializeField] private Vector2 standTime = new Vector2(1.75f, 3f);

    #endregion


    #region FALL

    [Space(20)]
    [SerializeField] private Sound_SoundPlayer soundPlayer;
    /// <summary>
    /// Seconds the score stays at its start before draining.
    /// </summary>
    private float scoreWait = 0.5f;
    private float score_MaximunScore = 1000f;
    private float score_MinimunScore;
    private float score_ScoreCounter;
    private ScoreWaitStates scoreWaitStates;
    private float scoreWaitCounter;


    /// <summary>
    /// Resets the score timer on each call, turns toward the first point and enables the collider
    /// so hits can land.
    /// </summary>
    public void StartBaby()
    {
        score_ScoreCounter = score_MaximunScore;
        scoreWaitCounter = scoreWait;
        scoreWaitStates = ScoreWaitStates.Wait;

        walkPos = positions[0].position;

        var direction = walkPos - baby.transform.position;
        // Zeroing the height keeps the rotation to a turn about the vertical axis.
        direction.y = 0;
        baby.transform.rotation = Quaternion.LookRotation(direction);

        anim.Play(ani_Walk);
        soundPlayer.Play("Baby");
        cols.enabled = true;
        state = States.Walk;
    }
    /// <summary>
    /// Returns true only on the first call; later calls change nothing and return false, so a
    /// caller can count the knockdown once.
    /// </summary>
    public bool StopBaby()
    {
        if (defeated) { return false; }

        defeated = true;
        // With the collider off, no further hits register during the fall and cry.
        cols.enabled = false;
        anim.Play(ani_Fell);
        soundPlayer.Play("Fall");
        state = States.Fall;
        var direction = AG_Manager.instance.Get_PlayerPos() - baby.transform.position;
        direction.y = 0;
        baby.transform.rotation = Quaternion.LookRotation(direction);

        return true;
    }
    /// <summary>
    /// Floors the draining score, so 949.9 gives 949.
    /// </summary>
    public int GetSpeedScore()
    {
        return Mathf.FloorToInt(score_ScoreCounter);
    }


    #endregion


    #region GENERAL
    private float timeCounter;
    private void Update()
    {
        ScoreCountDown();

        switch (state)
        {
            case States.Walk:
                
                if (Movement())
                {
                    anim.Play(ani_Stand);

                    // With the default range the pause lasts somewhere between 1.75 and 3 seconds.
                    timeCounter = Random.Range(standTime.x, standTime.y);
                    state = States.Stand;
                }
                break;

            case States.Stand:

                if (TimeCounter())
                {
                    walkPos = positions[Random.Range(0, positions.Length)].position;

                    var direction = walkPos - baby.transform.position;
                    direction.y = 0;
                    // A pick of the spot it stands on keeps the boss's facing.
                    if (direction != Vector3.zero) baby.transform.rotation = Quaternion.LookRotation(direction);

                    anim.Play(ani_Walk);
                    state = States.Walk;
                }
                break;

            case States.Fall:

                // Waits for one full play of the fall animation before reporting the win.
                if (AnimationCheck(1f, ani_Fell))
                {

                    AG_Manager.instance.SetGameAsWin();
                    soundPlayer.Play("Cry");
                    soundPlayer.Stop("Baby");

                    anim.Play(ani_Cry);
                    state = States.Cry;
                }
                break;
        }
        
    }
    /// <summary>
    /// Steps at most walkSpeed units per second toward walkPos and reports arrival, which ends the
    /// walk.
    /// </summary>
    private bool Movement()
    {
        baby.transform.position = Vector3.MoveTowards(baby.transform.position, walkPos, walkSpeed * Time.deltaTime);

        if (baby.transform.position.magnitude == walkPos.magnitude)
        {
            return true;
        }
        return false;
    }

    private bool AnimationCheck(float time, string animName)
    {
        // normalizedTime reaches 1 once the current state has played through one full time.
        bool anitmationIsAtTimeX = anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= time;
        // The name check keeps the previous animation's progress from counting as the fall's.
        bool animationIsActualAnimation = anim.GetCurrentAnimatorStateInfo(0).IsName(animName);
        return anitmationIsAtTimeX && animationIsActualAnimation;
    }
    /// <summary>
    /// Counts timeCounter down by frame time and returns true once it reaches zero or below.
    /// </summary>
    private bool TimeCounter()
    {
        timeCounter -= Time.deltaTime;
        if (timeCounter > 0) { return false; }

        return true;
    }
    /// <summary>
    /// The score holds during Wait, then drains by 5 per second in Count and is held at
    /// score_MinimunScore once it would go below it.
    /// </summary>
    private void ScoreCountDown()
    {
        switch (scoreWaitStates)
        {
            case ScoreWaitStates.Wait:
                scoreWaitCounter -= Time.deltaTime;
                if (scoreWaitCounter < 0f)
                {
                    scoreWaitStates = ScoreWaitStates.Count;
                }
                break;

            case ScoreWaitStates.Count:
                score_ScoreCounter -= Time.deltaTime * 5f;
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




    #endregion

}
