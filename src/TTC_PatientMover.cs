/*
 * Lets the player drag waiting patients. In Idle, a click ray-cast on the human layer picks an
 * unsaved patient and switches to Moving. While the mouse is held, each frame moves that patient
 * to the ground point under the cursor, slid clear of other humans. Releasing the mouse, or a
 * DisconectStretcher call from the organ logic, returns to Idle and tells the patient it stopped
 * moving.
 */
using UnityEngine;

public class TTC_PatientMover : MonoBehaviour
{
    enum State
    {
        Idle,
        Moving
    }
    [SerializeField] TTC_PatientMover.State state;
    [Space(10)] [SerializeField] LayerMask humanMask;
    [SerializeField] LayerMask groundMask;
    TTC_PatientWaiting currentPatient;

    Vector3 target;
    
    bool GetPatient()
    {
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity, humanMask))
        {
            currentPatient = hit.collider.gameObject.GetComponent<TTC_PatientWaiting>();

            // A hit with no patient component, or on a saved patient, starts no drag.
            if (currentPatient == null)
            { return false; }

            if (currentPatient.savedAlready)
            { return false; }

            currentPatient.SetMove(true);

            return true;
        }
        currentPatient = null;
        return false;
    }

    bool MovePatient()
    {
        if (currentPatient == null)
        { return true; }

        // Returning true ends the drag in Update.
        if (!GM_ControlManager.instance.controls_MouseClick_Hold)
        {
            return true;
        }

        // The height of the new position is forced to 0, so dragged patients stay on the ground
        // plane.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity, groundMask))
        {
            // Proposed position
            Vector3 proposedPosition = new Vector3(hit.point.x, 0, hit.point.z);

            // Get the human's collider size (assuming it has a BoxCollider)
            BoxCollider humanCollider = currentPatient.GetComponent<BoxCollider>();

            if (humanCollider != null)
            {
                Vector3 boxHalfExtents = humanCollider.size * 0.5f;
                boxHalfExtents = Vector3.Scale(boxHalfExtents, currentPatient.transform.lossyScale);// apply scale


                // If the box overlaps a human at the new spot, it is pushed away from the first
                // hit in 0.1 steps up to 5 units, about 50 tries. The first free spot is used; if
                // none is free, the overlapping spot is kept.
                Collider[] hits = Physics.OverlapBox(proposedPosition + humanCollider.center,boxHalfExtents, currentPatient.transform.rotation, humanMask);

                if (hits.Length > 0)
                {
                    Collider firstHit = hits[0];

                    Vector3 pushDir = (proposedPosition - firstHit.transform.position).normalized;

                    if (pushDir == Vector3.zero)
                        pushDir = Vector3.forward;

                    float step = 0f;

                    for (; step < 5; step += 0.1f)
                    {
                        Vector3 slidePos = proposedPosition + pushDir * step;
                        hits = Physics.OverlapBox(slidePos + humanCollider.center, boxHalfExtents, currentPatient.transform.rotation, humanMask);

                        if (hits.Length <= 0)
                        {
                            proposedPosition = slidePos;
                            break;
                        }
                    }
                }
            }

            // Apply final position
            currentPatient.transform.position = proposedPosition;
        }
        // Returning false keeps the drag going even when the cursor misses the ground, leaving the
        // patient where it was.
        return false;
    }
    public void DisconectStretcher()
    {
        // Releases whichever patient is being dragged; the overload below releases only the given
        // patient.
        if (state == State.Idle)
        { return; }

        if (currentPatient == null)
        { return; }
        currentPatient.SetMove(false);
        currentPatient = null;
        state = State.Idle;
    }

    public void DisconectStretcher(TTC_PatientWaiting patient)
    {
        if (state == State.Idle)
        { return; }

        if (currentPatient == null)
        { return; }

        if (currentPatient != patient)
        { return; }

        currentPatient.SetMove(false);
        currentPatient = null;
        state = State.Idle;
    }


    void Update()
    {
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        { return; }

        // Picking and dragging happen only during the level's InGame state.
        switch (state)
        {
            case State.Idle:
                if (GM_ControlManager.instance.controls_MouseClick && GetPatient())
                {
                    state = State.Moving;
                    break;
                }
                break;

            case State.Moving:
                if (MovePatient())
                {
                    state = State.Idle;
                    currentPatient.SetMove(false);
                }
                break;
        }
    }
}
