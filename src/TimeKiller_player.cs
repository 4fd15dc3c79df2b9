/*
 * Controls the player character for both endings. On a win it walks by navmesh to a target after a
 * random delay and disappears. On a loss it plays a tantrum animation whose events start a
 * scripted arc jump to a spot, throw a physical phone and play sounds. Touching the trolley then
 * triggers the death effects and the extras' reactions. Update runs the walk and the jump each
 * frame, each guarded by its own flag.
 */
using UnityEngine;
using UnityEngine.AI;

public class TimeKiller_Player : MonoBehaviour
{
    [Header("FEEDBACK")]
    [Space(5)] [SerializeField] private Vector2 waitWalk;
    [SerializeField] private Animator anim;
    [SerializeField] private Sound_SoundPlayer soundPlayer;
    
    private string walkTrigger = "Walk";
    private string jumpTrigger = "Jump";

    [Space(5)] 
    [Header("WALK")]
    [Space(5)] [SerializeField] private NavMeshAgent navAgent;
    [SerializeField] private float walkSpeed;
    [SerializeField] private Transform position;

    private bool checkForPosition;
    
    [Space(5)] 
    [Header("JUMP")]
    [Space(5)] [SerializeField] private Transform jumpSpot;
    [SerializeField] private AnimationCurve jumpCurve;
    [SerializeField] private float jumpHeight = 2;
    [SerializeField] private float jumpSpeed = 2;
    
    private float jumpElapsed = 0;
    private Vector3 startPosition;
    private bool doJump;

    [Space(5)]
    [Header("THROW")]
    [Space(5)] [SerializeField] private GameObject phoneDummy;
    [SerializeField] private Rigidbody phoneReal;
    [SerializeField] private float phoneThrowPower;

    [Space(5)]
    [Header("DEAD")]
    [Space(5)] [SerializeField] private ParticleSystem bloodSplat;
    [SerializeField] private BloodDrop_Launcher bloodEffect;
    [SerializeField] private Collider collision;
    [SerializeField] private GameObject mesh;

    #region UPDATE
    
    private void Update()
    {
        AniFeedback_WalkAnimation();
        AniFeedback_JumpAnimation();
    }

    private void AniFeedback_WalkAnimation()
    {
        if (!checkForPosition) return;

        navAgent.SetDestination(position.position);
        
        if (Vector3.Distance(transform.position, position.position) > .1f) return;
        // Deactivating the object stops Update, which ends the walk.
        gameObject.SetActive(false);
    }

    private void AniFeedback_JumpAnimation()
    {
        if (doJump == false) return;

        // jumpSpeed sets the rate; with a value of 2 the jump lasts 0.5 s.
        jumpElapsed += Time.deltaTime * jumpSpeed;
        jumpElapsed = Mathf.Clamp01(jumpElapsed);

        // The lerp carries y from the start to the jump spot, and the curve's arc is added on top.
        float heightOffset = jumpCurve.Evaluate(jumpElapsed) * jumpHeight;
        Vector3 horizontalPosition = Vector3.Lerp(startPosition, jumpSpot.position, jumpElapsed);
        transform.position = horizontalPosition + Vector3.up * heightOffset;
        
        // Ends the jump once the clamped value reaches 1, leaving the player at the jump spot.
        doJump = jumpElapsed == 1 ? false : true;
    }
    #endregion


    #region Need Player Does

    public void Player_TriggerWalkToTrolley()
    {
        // Unity's float Random.Range picks a delay between waitWalk.x and waitWalk.y.
        Invoke(nameof(WalkToTrolley), Random.Range(waitWalk.x, waitWalk.y));
    }

    private void WalkToTrolley()
    {
        // The collider is turned off before walking, so the trolley trigger below cannot fire on
        // the win path.
        collision.enabled = false;
        anim.SetTrigger(walkTrigger);
        checkForPosition = true;
    }

    public void Player_Trigger_TantrumAndJump()
    {
        anim.SetTrigger(jumpTrigger);
        // Disabling the agent lets the jump set the position directly. The arc starts from the
        // position stored here.
        navAgent.enabled = false;
        startPosition = transform.position;
    }
    
    #endregion

    #region Animation Triggers

    public void AnimTrigger_SetJump()
    {
        // Called from an animation event; the arc runs only after this.
        doJump = true;
    }
    
    public void AnimTrigger_ThrowPhone()
    {
        phoneDummy.SetActive(false);
        phoneReal.gameObject.SetActive(true);
        // Swaps the held dummy for a rigidbody phone launched along its own forward axis.
        phoneReal.velocity = phoneReal.transform.forward * phoneThrowPower;
    }

    public void AnimTrigger_Stomp()
    {
        soundPlayer.Play("Stomp");
    }

    public void AnimTrigger_Throw()
    {
        soundPlayer.Play("Throw");
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only objects tagged Trolley count.
        if (other.transform.tag != "Trolley") return;
        
        CameraFollow.instance.DoShakeCamera();
        // Turning the collider off stops the death from firing twice.
        collision.enabled = false;
        mesh.gameObject.SetActive(false);
        bloodSplat.Play();
        bloodEffect.SpawnBlood();
        soundPlayer.Play("Splat");
        TimeKiller_StageFlowControl.instance.MakePeopleReactToSuicide();
    }

    #endregion
}
