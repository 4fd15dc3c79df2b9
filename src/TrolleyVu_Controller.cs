/*
 * Steers a trolley whose front (railIndex) and tail (tailIndex) each sit on one of three rails, 0
 * to 2. When front and tail differ, the trolley straddles two rails and is drifting. A click on
 * the detection layers picks a side from the dot product with the trolley's right axis, and
 * MoveLeft or MoveRight shifts front or tail one rail if that rail is available. The state then
 * becomes InJump, and movement continues through the jump. On landing, both rails are checked,
 * which can lose the game, and speed, effects and collider are set for drifting or straight
 * running.
 */
using UnityEngine;
public class TrolleyVu_Controller : MonoBehaviour
{
    [SerializeField]
    States state;
    enum States
    {
        WaitGameForStart, Moving, InJump
    }

    [SerializeField]
    float deadZoneThreshold = 0.0001f;

    [Space(20)]
    [SerializeField]
    Transform trolleyPosition;
    [SerializeField]
    Camera cam;
    [SerializeField]
    LayerMask detectionLayers;
    [Space(20)]
    [SerializeField]
    TrolleyVu_MovementAnimation movement;
    [SerializeField]
    TrolleyVu_RailChanger railChange;
    [SerializeField]
    TrolleyVu_TailRotator tailRotator;
    [SerializeField]
    TrolleyVu_Feedbacks feedback;

    /// <summary>
    /// Front and tail both start on the center rail, 1.
    /// </summary>
    int railIndex = 1;
    int tailIndex = 1;
    int maxIndex = 2;
    int minIndex = 0;
    [SerializeField]
    Vector2 speeds = new Vector2(2.25f, 3f);

    bool MoveRight()
    {
        // Each call moves one end by one rail, so starting aligned the ends are never more than
        // one rail apart. Example: 1/1 moves the front to 2 (drifting); the next call brings the
        // tail to 2; from front 0, tail 1 the front moves to 1 and realigns.
        if (railIndex == tailIndex)
        {
            // Moving right
            int target = railIndex + 1;
            if (target > maxIndex || !IsRailAvailable(target))
                return false;
            railIndex++;
        }
        else if (railIndex > tailIndex)
        {
            // Catching up to tail
            int target = tailIndex + 1;
            // Keeps the tail from passing the front.
            if (target > railIndex || !IsRailAvailable(target))
                return false;
            tailIndex++;
        }
        else // railIndex < tailIndex
        {
            // Moving away again
            int target = railIndex + 1;
            if (target > maxIndex || !IsRailAvailable(target))
                return false;
            railIndex++;
        }

        // Only the front index goes to the rail changer; the tail is handled through tailRotator.
        railChange.SetRailIndex(railIndex);
        // Starts the jump timer that the InJump state waits on.
        feedback.MakeTrolleyJump();
        return true;
    }

    bool MoveLeft()
    {
        if (railIndex == tailIndex)
        {
            // Moving left
            int target = railIndex - 1;
            if (target < minIndex || !IsRailAvailable(target))
                return false;
            railIndex--;
        }
        else if (railIndex < tailIndex)
        {
            // Catching up to tail
            int target = tailIndex - 1;
            if (target < railIndex || !IsRailAvailable(target))
                return false;
            tailIndex--;
        }
        else // railIndex > tailIndex
        {
            // Moving away again
            int target = railIndex - 1;
            if (target < minIndex || !IsRailAvailable(target))
                return false;
            railIndex--;
        }

        railChange.SetRailIndex(railIndex);
        feedback.MakeTrolleyJump();
        return true;
    }
    //**
    //** Update
    //** ======================================
    private void Update()
    {
        // Nothing runs unless the level flow is in game.
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame)
        {
            return;
        }
        switch (state)
        {
            case States.WaitGameForStart:
                // MOVE BEHAVIOUR

                feedback.StartSound();
                state = States.Moving;
                break;
            case States.Moving:
                // A successful click switches state to InJump, so next frame runs the jump branch.
                DetectMouseSide();
                // MOVE BEHAVIOUR
                movement.Movement();
                tailRotator.TailFollow(tailIndex, railIndex);
                feedback.ParticleAligner();
                break;
            case States.InJump:
                // MOVE BEHAVIOUR
                movement.Movement();
                tailRotator.TailFollow(tailIndex, railIndex);

                // Landing checks wait until the jump timer reaches jumpDuration.
                if (!feedback.JumpEnded())
                {
                    return;
                }
                // If either occupied rail became unavailable, the game is lost; state is set to
                // Moving first because Set_LoseGame does nothing while IsJumping is true.
                if (!TrolleyVu_Manager.instance.GetRailAvailability(tailIndex, railIndex))
                {
                    state = States.Moving;
                    TrolleyVu_Manager.instance.Set_LoseGame();
                    break;
                }
                // On landing, every drift-dependent effect is set from whether front and tail
                // differ.
                movement.Speed = IsDrifting() ? speeds.y : speeds.x;
                feedback.DoSparks(IsDrifting());
                CameraFollow.instance.DoConstantShake(IsDrifting());
                CameraFollow.instance.ZoomABit(IsDrifting());
                feedback.SizeCollider(tailIndex, railIndex);
                feedback.DoEffect(IsDrifting());
                feedback.StartSound();
                feedback.DoDriftSound(IsDrifting());
                feedback.LandSound();
                state = States.Moving;
                break;
            default:
                break;
        }
    }

    void DetectMouseSide()
    {
        if (!GM_ControlManager.instance.controls_MouseClick)
        {
            return;
        }
        if (!Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition),
            out RaycastHit hit, Mathf.Infinity, detectionLayers))
        {
            return;
        }
        // hit in my layer

        Vector3 toSpace = (hit.point) - (trolleyPosition.position);
        // A positive dot calls MoveLeft and a negative one MoveRight; clicks within
        // deadZoneThreshold of zero do nothing.
        float dot = Vector3.Dot(toSpace.normalized, trolleyPosition.right);

        if (dot > deadZoneThreshold)
        {
            // A rejected move leaves the state and effects untouched.
            if (!MoveLeft())
            {
                return;
            }
            ChangeRailExtras();
            state = States.InJump;
        }
        else if (dot < -deadZoneThreshold)
        {
            if (!MoveRight())
            {
                return;
            }
            ChangeRailExtras();
            state = States.InJump;
        }
    }

    /// <summary>
    /// Drift effects and sound are switched off for the jump, and the collider is sized to the new
    /// front/tail layout at once.
    /// </summary>
    void ChangeRailExtras()
    {
        feedback.DoEffect(false);
        feedback.StopSound();
        feedback.DoDriftSound(false);
        feedback.DoSparks(false);
        CameraFollow.instance.DoConstantShake(false);
        CameraFollow.instance.ZoomABit(false);
        feedback.SizeCollider(tailIndex, railIndex);
    }


    // =================== HELPERS ==================

    int GetMoveRightTarget()
    {
        if (railIndex == tailIndex && railIndex < maxIndex)
            return railIndex + 1;
        else if (railIndex > tailIndex) // tail catching up
            return tailIndex + 1;
        else if (railIndex < maxIndex) // tail disconnected
            return railIndex + 1;
        return railIndex; // fallback, no valid move
    }

    int GetMoveLeftTarget()
    {
        if (railIndex == tailIndex && railIndex > minIndex)
            return railIndex - 1;
        else if (railIndex < tailIndex) // tail catching up
            return tailIndex - 1;
        else if (railIndex > minIndex) // tail disconnected
            return railIndex - 1;
        return railIndex; // fallback, no valid move
    }

    bool ApplyMove(int target)
    {
        if (target == railIndex && target == tailIndex)
            return false; // no movement possible

        if (railIndex == tailIndex)
        {
            railIndex = target;
        }
        else if (railIndex > tailIndex)
        {
            // Moving right
            tailIndex = target;
        }
        else if (railIndex < tailIndex)
        {
            // Moving left
            railIndex = target;
        }

        railChange.SetRailIndex(railIndex);
        return true;
    }

    bool IsRailAvailable(int index)
    {
        // Indices 0, 1 and 2 map to rails A, B and C; anything else counts as unavailable, which
        // also blocks moves past the edges.
        return index switch
        {
            0 => TrolleyVu_Manager.instance._railAAvailable,
            1 => TrolleyVu_Manager.instance._railBAvailable,
            2 => TrolleyVu_Manager.instance._railCAvailable,
            _ => false
        };
    }

    bool IsDrifting()
    {
        // Drifting means front and tail are on different rails.
        return railIndex == tailIndex ? false : true;
    }

    // ***** Public Accessors *****
    public bool IsJumping()
    {
        return state == States.InJump;
    }
}
