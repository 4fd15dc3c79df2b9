/*
 * Eases the trolley's speed toward targetSpeed while in the Flip state, so a direction change
 * ramps through zero instead of snapping. ChangeTrainDirection negates targetSpeed and picks a
 * random acceleration on each call, but starts a flip only once the trolley has passed the
 * starting trigger. That trigger starts the stage timer and flips at once if the direction was
 * already reversed while idle.
 */
using UnityEngine;

public class LoopEternal_TrolleyController : MonoBehaviour
{
    private enum States { Idle, Movement, Flip }
    [SerializeField] private States state;

    [SerializeField] private Collider col;

    [Space(10)]
    [SerializeField] private Vector2 acelerations = new Vector2(0.68f, 0.82f);
    [SerializeField] private float aceleration = 0.75f, targetSpeed = 3f;

    [Space(10)]
    [SerializeField] private Trolley_MovementAnimation trolleyMovement;

    [Space(10)]
    [SerializeField] private LoopEternal_StageFlow stageFlow;

    private void Update()
    {
        if (state == States.Flip)
        {
            trolleyMovement.Speed = Mathf.MoveTowards(trolleyMovement.Speed, targetSpeed, aceleration * Time.deltaTime);
            // MoveTowards lands exactly on the target value, so this equality check ends the flip.
            if (trolleyMovement.Speed == targetSpeed)
            {
                state = States.Movement;
            }
        }
    }

    public void ChangeTrainDirection()
    {
        aceleration = Random.Range(acelerations.x, acelerations.y);
        targetSpeed *= -1f;
        if (state == States.Idle) return;

        state = States.Flip;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag != "Trolley") return;

        state = States.Movement;
        stageFlow.StartLevelTimer();

        if (targetSpeed < 0f)
        {
            state = States.Flip;
        }

        col.enabled = false;
    }
}
