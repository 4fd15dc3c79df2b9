/*
 * Runs the trolley through a state machine in Update. It brakes to open the stage; later it slows
 * between two marker points, stops for passengers, waits, and speeds back up, calling the stage
 * controller at each stop. The public methods only set the starting state and the sound; Update
 * advances the state. TimeWait shares one timer across the waiting states. The win and lose
 * methods first move the trolley to the spline point nearest a resume marker.
 */
using UnityEngine;
using UnityEngine.Splines;

public class TimeKiller_TrolleyManager : MonoBehaviour
{
    private enum ChangeStates
    {
        Idle,
        TrolleyAudioGoDown,
        TrolleyWait,
        TrolleyWaitToDeAcelerate,
        TrolleyOnDeAcelerate,
        TrolleyWaitForPassengers,
        TrolleyAcelerate,
        TrolleyToDontStop
    }

    /// <summary>
    /// Idle, TrolleyWait and TrolleyToDontStop fall through to the default case, so in those states
    /// this class leaves the trolley alone.
    /// </summary>
    [SerializeField] private ChangeStates state = ChangeStates.Idle;
    
    [Space(10)] [SerializeField] private Trolley_MovementAnimation trolley;
    [SerializeField] private SplineContainer rail;
    [Space(10)] [SerializeField] private float trolleyWaitTime = 180;
    
    [SerializeField] private Sound_SoundPlayer soundPlayer;
    
    [SerializeField] private Transform resumePosition;

    [Space(10)]
    [SerializeField] private Transform[] deAcelerationPositions;
    private float totalDistance;

    private float startSpeed;

    private float timeWait;
    

    void Update()
    {
        switch (state)
        {
            case ChangeStates.TrolleyAudioGoDown:
                // Gives the loop sound 1.5 s of its fade before the trolley stops and the stage
                // begins.
                if (TimeWait(1.5f))
                {
                    trolley.StopMovement();
                    TimeKiller_StageFlowControl.instance.GiveGreenLightAndStartTheLevel();
                    state = ChangeStates.TrolleyWait;
                }
                break;

            case ChangeStates.TrolleyWaitToDeAcelerate:
                trolley.ShakeTrolleyWithMultiplier(1);
                // The trolley only shakes until its z passes the first marker; returning skips the
                // rest of this frame.
                if (trolley.transform.position.z < deAcelerationPositions[0].position.z) return;
                
                // Braking distance and entry speed are captured once, on the frame the first
                // marker is crossed.
                totalDistance = Vector3.Distance(deAcelerationPositions[0].position, deAcelerationPositions[1].position);
                startSpeed = trolley.Speed;
                
                soundPlayer.FadeOut("Loop", 1.5f);
                soundPlayer.Play("Break");

                state = ChangeStates.TrolleyOnDeAcelerate;
                break;

            case ChangeStates.TrolleyOnDeAcelerate:
                //Calculo la porcion: la distancia restante dividida en la distancia total.
                var remainingDistance = Vector3.Distance(trolley.transform.position, deAcelerationPositions[1].position);
                // This is the share of the braking stretch still ahead, used both as shake
                // strength and as a speed factor. Example: a 20-unit stretch with 5 units left
                // gives 0.25, so the speed is a quarter of the entry speed.
                var elapsed = (remainingDistance / totalDistance);
                
                elapsed = Mathf.Clamp01(elapsed);
                trolley.ShakeTrolleyWithMultiplier(elapsed);
                
                var newSpeed = startSpeed * elapsed;
                trolley.Speed = newSpeed;

                // Under 5% left, which is 1 unit on that 20-unit stretch, the trolley stops.
                // timeWait is zeroed so the passenger wait starts fresh.
                if (elapsed < 0.05f)
                {
                    trolley.StopMovement();
                    TimeKiller_StageFlowControl.instance.SetStageAsWon_AndSendPeopleToEnterTrolley();
                    timeWait = 0;
                    state = ChangeStates.TrolleyWaitForPassengers;
                }
                break;

            case ChangeStates.TrolleyWaitForPassengers:
                if (!TimeWait(5.5f)) return;
                
                state = ChangeStates.TrolleyAcelerate;
                soundPlayer.FadeIn("Loop", 1);
                trolley.move = true;
                break;

            case ChangeStates.TrolleyAcelerate:
                var speed = trolley.Speed;
                // Speed climbs by 1.5 per second, and MoveTowards lands exactly on startSpeed, so
                // the equality check below ends the state. Example: going from 0 to 6 takes 4 s.
                speed = Mathf.MoveTowards(speed, startSpeed, 1.5f * Time.deltaTime);
                trolley.ShakeTrolleyWithMultiplier(speed / startSpeed);
                trolley.Speed = speed;

                if (speed == startSpeed)
                {
                    state = ChangeStates.Idle;
                }
                break;
                
            default:
                break;
        }
    }

    public void Trolley_StopTrolleyToStartTheStage()
    {
        soundPlayer.FadeOut("Loop",1.5f);
        state = ChangeStates.TrolleyAudioGoDown;
    }

    public void Trolley_MakeTrolleyBreakTOPickUpPassengers()
    {
        // After moving the trolley, both the win and lose paths restart the loop sound and turn
        // shaking off.
        JumpToResumePosition();
        
        soundPlayer.Stop("Loop");
        soundPlayer.FadeIn("Loop", 1);
        trolley.shake = false;
        state = ChangeStates.TrolleyWaitToDeAcelerate;
    }

    public void Trolley_RestoreMovementSoPlayerJumpsInFrontOfIT()
    {
        JumpToResumePosition();
        
        soundPlayer.Stop("Loop");
        soundPlayer.FadeIn("Loop", 1);
        trolley.shake = false;
        // No Update case handles this state, so the trolley keeps moving for the player to jump in
        // front of it.
        state = ChangeStates.TrolleyToDontStop;
    }
    
    
    #region MISC

    private bool TimeWait(float waitFor)
    {
        // One timer serves every waiting state and resets to 0 when it fires.
        timeWait += Time.deltaTime ;
        if (timeWait < waitFor) return false;
        
        timeWait = 0;
        return true;
    }

    private void JumpToResumePosition()
    {
        var resumePos = resumePosition.position;
        var totalLength = trolley.GetLenght();
        var duration = trolley.GetDuration();
        
        var closestT = 0f;
        var minDist = float.PositiveInfinity;

        // Samples the rail from t 0 to 1 in steps of one tenth of a frame's share of the trolley's
        // duration, keeping the closest sample. Example: a 10 s duration and a 0.02 s frame give
        // steps of 0.0002, about 5000 samples.
        for (var t = 0f; t <= 1f; t += (Time.deltaTime / duration) * 0.1f)
        {
            var splinePos = (Vector3) rail.EvaluatePosition(t);
            var dist = Vector3.Distance(resumePos, splinePos);
            if (dist < minDist)
            {
                minDist = dist;
                closestT = t;
            }
        }
        
        // The trolley is placed on the rail at the closest t found.
        trolley.SetNewTrackAdjustDuration(rail, closestT);
    }
    
    #endregion
}
