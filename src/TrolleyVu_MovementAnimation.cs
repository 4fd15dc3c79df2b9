/*
 * Moves the trolley along a spline by advancing a SplineAnimate component's ElapsedTime by hand
 * each frame, scaled by speed. It also sways the trolley body with a sine roll around z. Other
 * code sets speed, shake and elapsed time and can swap the spline. Some swaps rescale Duration so
 * units per second stay the same on a track of different length.
 */
using UnityEngine;
using UnityEngine.Splines;

public class TrolleyVu_MovementAnimation : MonoBehaviour
{
    [SerializeField]
    Transform trolley;
    //**
    //** Visuals
    //** ======================================
    [Header("Spline Animations")]
    [SerializeField]
    SplineAnimate trainEngine;
    /// <summary>
    /// Seconds of animation time per real second: 1 plays at the Duration pace, 2 twice as fast.
    /// </summary>
    [SerializeField]
    float speed;
    //**
    //** MOVEMENT SHAKE BACK AND FORTH
    //** ======================================
    [Header("Shake Settings")]
    [SerializeField]
    float rotationFactor = 10;
    [SerializeField]
    float rotationSpeed = 1;

    float rotationShakeMultiplier = 1f;
    //**
    //** audio
    //** ======================================
    [Header("Audio")]
    [SerializeField]
    Sound_SoundPlayer sound;
    float timeCounter;
    //**
    //** PUBLIC MOVEMENT
    //** =======================================
    public void Movement()
    {
        ShakeTrolley();
        MoveTrolley();
    }
    void ShakeTrolley()
    {
        timeCounter += Time.deltaTime * rotationSpeed * rotationShakeMultiplier;
        // The roll swings between plus and minus rotationFactor degrees; with rotationSpeed and
        // multiplier 1 the period is 2π seconds.
        trolley.localEulerAngles = new Vector3(0, 0, Mathf.Sin(timeCounter) * rotationFactor);
    }
    void MoveTrolley()
    {
        trainEngine.ElapsedTime += Time.deltaTime * speed;
    }

    public void ShakeTrolleyWithMultiplier(float multiplier)
    {
        // Here the multiplier scales the amplitude, not the phase rate, and
        // rotationShakeMultiplier is not used.
        timeCounter += Time.deltaTime * rotationSpeed;
        trolley.localEulerAngles = new Vector3(0, 0, Mathf.Sin(timeCounter) * rotationFactor * multiplier);
    }

    // **** HELPERS ****
    public float GetDuration()
    {
        return trainEngine.Duration;
    }
    public float GetLenght()
    {
        // Length of the container's first spline only.
        return trainEngine.Container.Splines[0].GetLength();
    }
    public float GetElapsedTime()
    {
        return trainEngine.ElapsedTime;
    }
    //**
    //** EXTERNAL ACCESS
    //** ======================================
    public float Speed
    {
        set { speed = value; }
        get { return speed; }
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
    //**
    //** split changes
    //** ======================================
    public void SetNewTrack(SplineContainer newTrack)
    {
        trainEngine.Container = newTrack;
        // The trolley restarts at the beginning of the new track.
        trainEngine.ElapsedTime = 0;
    }
    public void SetNewTrack(SplineContainer newTrack, float elapsedTime)
    {
        trainEngine.Container = newTrack;
        trainEngine.ElapsedTime = elapsedTime;
    }
    public void SetNewTrackAdjustDuration(SplineContainer newTrack)
    {
        // The old length must be read before the container is replaced.
        float oldLen = trainEngine.Container.Splines[0].GetLength();
        float newLen = newTrack.Splines[0].GetLength();
        float oldSpeed = oldLen / trainEngine.Duration;
        // Example: old length 100 over Duration 10 is 10 units/s; new length 150 gives Duration 15
        // at the same pace. Duration and old length must be non-zero.
        float newDuration = newLen / oldSpeed;
        trainEngine.Container = newTrack;
        trainEngine.Duration = newDuration;
        trainEngine.ElapsedTime = 0;
    }
    public void SetNewTrackAdjustDuration(SplineContainer newTrack, float normalizedT)
    {
        float oldLen = trainEngine.Container.Splines[0].GetLength();
        float newLen = newTrack.Splines[0].GetLength();
        float oldSpeed = oldLen / trainEngine.Duration;
        float newDuration = newLen / oldSpeed;
        // normalizedT is a fraction of the new track, e.g. 0.5 with Duration 15 starts at 7.5 s.
        float startingPoint = normalizedT * newDuration;
        trainEngine.Container = newTrack;
        trainEngine.Duration = newDuration;
        trainEngine.ElapsedTime = startingPoint;
    }
}
