/*
 * Drives the cart during play. Each frame the mouse is ray-cast onto the ground, the point is
 * clipped against walls, snapped to the NavMesh and given to the agent. Speed eases off near the
 * target, and the basket sway and loop volume follow the resulting speed. Movement runs only while
 * both the level flow and the stage manager report InGame. TrolleyWon glides the trolley onto a
 * given transform, and TrolleyLose fades the loop sound out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class SC_ShoppingCart_Controller : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField] private NavMeshAgent agent;
    [SerializeField] private Transform trolley;
    [SerializeField] private Transform marker;
    [SerializeField] private float maxMoveSpeed = 6f;
    [SerializeField] private float slowDistance = 4f;
    [SerializeField] private float stopDistance = 0.5f;
    [SerializeField] private float turnSpeedDegPerSec = 180f;
    /// <summary>
    /// Last accepted destination; it is kept when the mouse ray misses the ground, so the cart
    /// keeps heading there.
    /// </summary>
    private Vector3 target;
    [Space(10)] [SerializeField] private Transform basket;
    [SerializeField] private float rotationFactor = 10f;
    [SerializeField] private float rotationSpeed = 1f;
    private float timeCounter;
    private Vector3 previousPos;
    private float currentSpeed;

    [Space(10)]
    [Header("Ray-casting")]
    [SerializeField] private LayerMask groundMask;
    [SerializeField] private LayerMask wallMask;
    [SerializeField] private Camera cam;
    /// <summary>
    /// Captured at Start and forced onto every target, so the marker and destination stay level
    /// with the trolley.
    /// </summary>
    private float yLevel;

    [Space(10)]
    [Header("Ending")]
    [SerializeField] private Animator anim;
    [SerializeField] private AnimationCurve savingCurve;
    private Vector3 start_SavePos;
    private Vector3 end_SavePos;
    private Quaternion start_SaveRot;
    private Quaternion end_SaveRot;
    private float duration = 1f;
    private float counter = 0;

    [Space(10)]
    [Header("Audiulo")]
    [SerializeField] private AudioSource loopSound;
    [SerializeField] private AudioSource hitSound;
    private bool isDone = false;

    private void Start()
    {
        yLevel = trolley.position.y;
    }

    private void Update()
    {
        // Runs before the state checks, so the marker keeps spinning while play is stopped.
        marker.Rotate(Vector3.up * 300 * Time.deltaTime);

        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        { return; }
        if (SC_StageManager.instance.state != SC_StageManager.StageStates.InGame)
        { return; }

        Trolley_MoveTrolley();
        Trolley_ShakeTrolley();
    }
    private void Trolley_ShakeTrolley()
    {
        // The phase grows with normalized speed, so a stopped cart freezes its sway at the current
        // tilt instead of snapping back.
        timeCounter += Time.deltaTime * rotationSpeed * currentSpeed;
        basket.localEulerAngles = new Vector3(0, 0, Mathf.Sin(timeCounter) * rotationFactor);
    }
    private void Trolley_MoveTrolley()
    {
        if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity, groundMask))
        {
            Ray ray = new Ray(trolley.position + trolley.up, (hit.point + Vector3.up) - (trolley.position + Vector3.up));

            // The second ray reaches only as far as the clicked point, so a wall between cart and
            // cursor moves the target to the wall face instead of behind it.
            if (Physics.Raycast(ray, out var hit_2, Vector3.Distance(hit.point, trolley.position), wallMask))
            {
                target = hit_2.point;
            }
            else
            {
                target = hit.point;
            }

            target.y = yLevel;
        }

        // Searches for the nearest NavMesh point within 5 units; if none is found, the previous
        // destination stands.
        if (NavMesh.SamplePosition(target, out var navHit, 5, NavMesh.AllAreas))
        {
            agent.SetDestination(navHit.position);
        }

        marker.position = target;

        Vector3 toTarget = target - trolley.position;
        float distance = toTarget.magnitude;
        // With defaults 0.5 and 4, a target 2.25 away gives t = 0.5 and speed 3; closer than 0.5
        // gives 0, and beyond 4 gives the full 6.
        float t = Mathf.InverseLerp(stopDistance, slowDistance, distance);
        float desiredSpeed = maxMoveSpeed * t;
        agent.speed = desiredSpeed;
        // This normalized speed drives both the sway rate and the loop volume, so volume peaks
        // near 0.25.
        currentSpeed = agent.velocity.magnitude / maxMoveSpeed;

        loopSound.volume = currentSpeed * 0.25f;
    }
    public void TrolleyWon(Transform destiny)
    {
        if (isDone) { return; }
        isDone = true;
               
        // With the agent disabled, it no longer drives the transform while the coroutine sets
        // position and rotation directly.
        agent.enabled = false;
         start_SavePos = trolley.position;
        end_SavePos = destiny.position;
        start_SaveRot = trolley.rotation;
        end_SaveRot = destiny.rotation;

        StartCoroutine(Win());
    }

    public void TrolleyLose()
    {
        StartCoroutine(Lose());
    }
    IEnumerator Win()
    {
        counter = 0;

        // Progress over one second is shaped by the curve, and the loop volume follows the same
        // curve until it stops.
        while (counter < duration)
        {
            counter += Time.deltaTime;

            float val = savingCurve.Evaluate(counter / duration);
            trolley.position = Vector3.Lerp(start_SavePos, end_SavePos, val);
            trolley.rotation = Quaternion.Lerp(start_SaveRot, end_SaveRot, val); 

            loopSound.volume = val * 0.25f;
            yield return null;
        }

        anim.Play("Hit");
        loopSound.Stop();
        hitSound.Play();
    }
    IEnumerator Lose()
    {
        // Volume drops by 0.35 per second, so fading from the 0.25 peak takes about 0.7 seconds.
        while(loopSound.volume > 0.01f)
        {
            loopSound.volume -= Time.deltaTime * 0.35f;

            yield return null;
        }

        loopSound.Stop();
    }
}
