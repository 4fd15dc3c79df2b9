/*
 * Drives a trolley along a spline by adding deltaTime times speed to a SplineAnimate's elapsed
 * time each frame, and rocks its visual transform with a sine wave. Movement starts only after
 * GetOrderOfStageStarted and only while a level flow controller exists, while shaking runs
 * regardless. At the end of the spline, motion and shake stop, the loop is cut unless skipAudioCut
 * is set, and the stop event fires. Other code uses the public methods to pause, resume, reset,
 * swap tracks and feed speed, shake and audio values.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;

public class Trolley_MovementAnimation : MonoBehaviour
{

    [SerializeField] private bool skipAudioCut;
    private bool stageStarted;
    [SerializeField] private Rigidbody rb;
    [SerializeField] private Transform trolley;
    /// <summary>
    /// move gates MoveTrolley and shake gates ShakeTrolley; most control methods set both together.
    /// </summary>
    public bool move = true;
    public bool shake = true;
    /// <summary>
    /// Phase of the sine rock; it accumulates rather than resets, so a change of speed or
    /// multiplier does not make the angle jump.
    /// </summary>
    private float timeCounter = 0;
    [Space(20)]
    [SerializeField] private float rotationFactor = 10f; // How much the trolley tilts
    [SerializeField] private float rotationSpeed = 1f;  // Speed of the tilting
    /// <summary>
    /// Scales how fast the phase advances, not the tilt size; braking feeds it values from 1 down
    /// to 0, so the rocking slows and stops.
    /// </summary>
    private float rotationShakeMultiplier = 1f;

    [Space(10)]
    [SerializeField] SplineAnimate trainEngine;
    /// <summary>
    /// Multiplier on deltaTime for elapsed time: 1 runs in real time, 0 holds in place, and a
    /// negative value runs backwards and wraps at 0.
    /// </summary>
    [SerializeField] private float speed;

    [SerializeField] private AudioSource loopSound;
    [SerializeField] private Sound_SoundPlayer sound;
    [Space(25)]
    [SerializeField] UnityEvent actionToTriggerOnStop;

    void Update()
    {
        ShakeTrolley();
        // Scenes without a level flow controller still shake but never move.
        if (InGameMasters_LevelFlowController.instance == null) { return; }

        if (!stageStarted) { return; }

        MoveTrolley();
    }

    private void ShakeTrolley()
    {
        if (!shake) { return; }

        //  Shake trolley
        timeCounter += Time.deltaTime * rotationSpeed * rotationShakeMultiplier;
        trolley.localEulerAngles = new Vector3(
            0f,
            0,
            Mathf.Sin(timeCounter) * rotationFactor
        );
    }

    private void MoveTrolley()
    {
        if (!move) { return; }

        trainEngine.ElapsedTime += Time.deltaTime * speed;

        // Because move is cleared here, the stop event fires once per run, including any listeners
        // added through SetActionToTriggerOnStop.
        if (trainEngine.ElapsedTime >= trainEngine.Duration)
        {
            move = false;
            shake = false;
            if (!skipAudioCut)
            {
                sound.Stop("Loop");
            }

            actionToTriggerOnStop.Invoke();
        }

        // Running backwards past the start wraps to the end, so reverse travel loops.
        if (trainEngine.ElapsedTime < 0)
        {
            trainEngine.ElapsedTime = trainEngine.Duration;
        }
    }

    public void PauseResume_PauseMovement()
    {
        move = false;
        shake = false;

        sound.FadeOut("Loop", 0.5f);
    }
    public void PauseResume_ResumeMovement(float elapsedTime)
    {
        // Restarts from the given time with a half-second fade-in that matches the fade-out in
        // PauseResume_PauseMovement.
        trainEngine.ElapsedTime = elapsedTime;
        move = true;
        shake = true;

        sound.FadeIn("Loop", 0.5f);
    }

    public void ResetMovement()
    {
        trainEngine.ElapsedTime = 0f;
        move = true;
        shake = true;

        sound.Play("Loop");
    }

    public void StopMovement()
    {
        move = false;
        shake = false;

        sound.Stop("Loop");
    }

    public void ContinueMovementAfterStop()
    {        
        trainEngine.ElapsedTime =0;
        move = true;
        shake = true;

        sound.Play("Loop");
    }

    public void ShakeTrolleyWithMultiplier(float multiplier)
    {
        //  Shake trolley
        timeCounter += Time.deltaTime * rotationSpeed;
        // Unlike ShakeTrolley, this scales the tilt amplitude by the multiplier and ignores the
        // shake flag and rotationShakeMultiplier, while advancing the same shared phase.
        trolley.localEulerAngles = new Vector3(
            0f,
            0f,
            Mathf.Sin(timeCounter) * rotationFactor * multiplier
        );
    }

    /// <summary>
    /// Backs the same field as FeedTrolleySpeed; Terminus_Manager reads it at Start as full speed
    /// and lowers it while braking.
    /// </summary>
    public float Speed { get { return speed; } set { speed = value; } }

    public void GetOrderOfStageStarted()
    {
        stageStarted = true;
        sound.Play("Loop");
    }

    public void FeedTrolleySpeed(float newSpeed)
    {
        speed = newSpeed;
    }

    public void FeedTrolleyShake(float shakeMultiplier)
    {
        rotationShakeMultiplier = shakeMultiplier;
    }

    public void FeedTrolleyElapsedTime(float newTime)
    {
        trainEngine.ElapsedTime = newTime;
    }

    public void AudioFeedback_InSelectLoop()
    {
        // Starts the serialized loop source silent, so later AudioFeedback_UpdateLoopVolume calls
        // can raise it.
        loopSound.Play();
        loopSound.volume = 0f;
    }

    public void AudioFeedback_UpdateLoopVolume(float volume)
    {
        loopSound.volume = volume;
    }
    public void AudioFeedback_GetAudioSource()
    {
        // Replaces the serialized loopSound with the sound player's Loop source, so later volume
        // updates act on that source.
        loopSound = sound.GetAudioSourve("Loop");
    }
    public void Audio_FadeInAudio()
    {
        sound.FadeIn("Loop", 0.5f);
    }
    public void Audio_FadeOutAudio()
    {
        sound.FadeOut("Loop", 0.5f);
    }
    public void Audio_PlaySpecificAudio(string clip)
    {
        sound.Play(clip);
    }
    public void Audio_FadeOutSpecificClip(string clip, float time)
    {
        sound.FadeOut(clip, time);
    }

    public void SetActionToTriggerOnStop(UnityAction actionToTrigger)
    {
        actionToTriggerOnStop.AddListener(actionToTrigger);
    }

    // Track changes
    public void SetNewTrack(SplineContainer newTrack)
    {
        // Starts from the beginning of the new track and keeps the old duration, so world speed
        // changes with track length.
        trainEngine.Container = newTrack;
        trainEngine.ElapsedTime = 0f;
        move = true;
        shake = true;

        if (!skipAudioCut)
        {
            sound.Play("Loop");
        }
    }
    public void SetNewTrack(SplineContainer newTrack, float elapsedTime)
    {
        trainEngine.Container = newTrack;
        trainEngine.ElapsedTime = elapsedTime;
        move = true;
        shake = true;

        if (!skipAudioCut)
        {
            sound.Play("Loop");
        }
    }

    public void SetNewTrackAdjustDuration(SplineContainer newTrack)
    {
        // Normalize both rail lenths to try and adjust speeds to them

        float currentRailWorldLength = trainEngine.Container.Splines[0].GetLength();
        // Only the first spline in each container is measured.
        float otherRailWorldLenght = newTrack.Splines[0].GetLength();

        // Example: a 100-unit rail over 20 s gives 5 units per second, so a 150-unit new rail gets
        // 30 s and keeps the same world speed.
        float unitDistancecePerSecond = currentRailWorldLength / trainEngine.Duration;

        float newTimeNeeded = otherRailWorldLenght / unitDistancecePerSecond;

        // Change

        trainEngine.Container = newTrack;
        trainEngine.Duration = newTimeNeeded;
        trainEngine.ElapsedTime = 0f;
        move = true;
        shake = true;

        if (!skipAudioCut)
        {
            sound.Play("Loop");
        }
    }
    public void SetNewTrackAdjustDuration(SplineContainer newTrack, float normalizedT)
    {
        // Normalize both rail lenths to try and adjust speeds to them

        float currentRailWorldLength = trainEngine.Container.Splines[0].GetLength();
        float otherRailWorldLenght = newTrack.Splines[0].GetLength();

        float unitDistancecePerSecond = currentRailWorldLength / trainEngine.Duration;

        float newTimeNeeded = otherRailWorldLenght / unitDistancecePerSecond;
        // normalizedT is a 0–1 fraction of the new track; for example, 0.5 on a 30 s track starts
        // at 15 s.
        float timeElapsedInNewTrain = normalizedT * newTimeNeeded;

        // Change

        trainEngine.Container = newTrack;
        trainEngine.Duration = newTimeNeeded;
        trainEngine.ElapsedTime = timeElapsedInNewTrain;
        move = true;
        shake = true;

        if (!skipAudioCut)
        {
            sound.Play("Loop");
        }
    }

    public void SetElapsedTime(float elapsedTime)
    {
        trainEngine.ElapsedTime = elapsedTime;
    }

    public float GetDuration()
    {
        return trainEngine.Duration;
    }
    public float GetLenght()
    {
        // Length of the first spline only, in world units.
        return trainEngine.Container.Splines[0].GetLength();
    }

    public float GetElapsedTime()
    {
        return trainEngine.ElapsedTime;
    }

    public void TurnOffTrolley()
    {
        move = false;
        shake = false;

        // Unlike StopMovement, this stops every sound on the player, not just the loop.
        sound.StopAll();
    }
}
