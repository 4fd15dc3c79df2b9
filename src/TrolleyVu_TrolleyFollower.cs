using UnityEngine;

public class TrolleyVu_TrolleyFollower : MonoBehaviour
{
    [SerializeField] private Transform trolley;
    [SerializeField] private float smoothX = 0.2f;

    private float xVelocity; // for SmoothDamp

    /// <summary>
    /// Only X is damped and Y and Z snap, so lateral rail switches look smooth while forward motion
    /// never lags.
    /// </summary>
    void Update()
    {
        // Read this object’s current X and the trolley’s position
        Vector3 myPos = transform.position;
        Vector3 trolleyPos = trolley.position;

        // Smoothly interpolate X over time
        float newX = Mathf.SmoothDamp(
            myPos.x,      // current X
            trolleyPos.x, // target X
            ref xVelocity,
            smoothX       // time to reach target
        );

        // Take Y and Z straight from the trolley
        float newY = trolleyPos.y;
        float newZ = trolleyPos.z;

        // Apply the new position
        transform.position = new Vector3(newX, newY, newZ);
    }
}
