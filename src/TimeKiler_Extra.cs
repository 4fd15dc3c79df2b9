/*
 * Drives a background character that plays a starting animation, reacts with a trigger and a sound
 * after a delay when told to, and on request walks by navmesh to a target and then disappears.
 * Callers only use DoReaction and DoWalk. Each schedules a private step with Invoke, and
 * WalkToTrolley switches on the per-frame navigation in Update.
 */
using UnityEngine;
using UnityEngine.AI;

public class TimeKiler_Extra : MonoBehaviour
{
    [Header("FEEDBACK")] 
    [Space(5)] [SerializeField] private string startAnimation;
    [SerializeField] private float waitReact = 0.35f;
    [SerializeField] private float waitWalk;
    [SerializeField] private Animator anim;
    [SerializeField] private Sound_SoundPlayer soundPlayer;
    
    private string walkTrigger = "Walk";
    private string reactTrigger = "React";

    [Space(5)] 
    [Header("MOVEMENT")] 
    [Space(5)] [SerializeField] private bool skipWalk = false;
    [SerializeField] private NavMeshAgent navAgent;
    [SerializeField] private float walkSpeed;
    [SerializeField] private Transform position;

    private bool checkForPosition;

    private void Start()
    {
        anim.Play(startAnimation);
    }

    private void Update()
    {
        // Nothing moves until WalkToTrolley sets this flag.
        if (!checkForPosition) return;

        // The destination is sent again every frame, so a target that moves is still followed.
        navAgent.SetDestination(position.position);

        // Within 0.1 units of the target the character is deactivated, which also stops Update.
        if (Vector3.Distance(transform.position, position.position) > .1f) return;
        gameObject.SetActive(false);
    }

    #region Needed public

    public void DoReaction()
    {
        Invoke(nameof(ReactToDeath), waitReact);
    }

    public void DoWalk()
    {
        // With skipWalk set, the character stays where it is.
        if (skipWalk) return;
        
        Invoke(nameof(WalkToTrolley), waitWalk);
    }

    #endregion

        #region Needed private

    private void ReactToDeath()
    {
        anim.SetTrigger(reactTrigger);
        soundPlayer.Play("Shock");
    }

    private void WalkToTrolley()
    {
        anim.SetTrigger(walkTrigger);
        checkForPosition = true;
    }
    #endregion

}
