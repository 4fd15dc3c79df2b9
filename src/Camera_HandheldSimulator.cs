/*
 * Makes the camera drift like it is handheld, using smooth Perlin noise on local x and y around
 * its starting local position. An optional impact shake fades out over 1.5 s on top of that.
 */
using UnityEngine;

public class Camera_HandheldSimulator : MonoBehaviour
{
    [SerializeField] private float shakeIntensity = 0.1f;
    [SerializeField] private float shakeSpeed = 0.25f;

    private float shakeDuration = 1.5f;
    private float shakeDistance = .25f;

    private Vector3 originalPosition;

    float shakeTimeElapsed;
    bool isShaking = false;

    void Start()
    {
        // Rest point captured once in Start. Update overwrites localPosition from it every frame.
        originalPosition = transform.localPosition;
    }

    void Update()
    {
        // Subtracting 0.5 centres the noise near zero. At an intensity of 0.1, the drift stays
        // within about ±0.05.
        float horizontalShake = Mathf.PerlinNoise(Time.time * shakeSpeed, 0) - 0.5f;
        float verticalShake = Mathf.PerlinNoise(0, Time.time * shakeSpeed) - 0.5f;

        Vector3 perlinShake = new Vector3(horizontalShake, verticalShake, 0) * shakeIntensity;

        Vector3 finalPosition = originalPosition + perlinShake + GetShakeOffset();

        transform.localPosition = finalPosition;
    }

    Vector3 GetShakeOffset()
    {
        if (!isShaking)
            return Vector3.zero;

        // 0.75 s into the 1.5 s shake, the factor is 0.5, so the radius is at most 0.125.
        float dampingFactor = Mathf.Clamp01(1f - (shakeTimeElapsed / shakeDuration));
        float dynamicShakeDistance = shakeDistance * dampingFactor;

        Vector3 shakeOffset = UnityEngine.Random.insideUnitSphere * dynamicShakeDistance;
        shakeTimeElapsed += Time.deltaTime;

        if (shakeTimeElapsed >= shakeDuration)
        {
            isShaking = false;
            return Vector3.zero;
        }

        return shakeOffset;
    }

    /// <summary>
    /// Calling again restarts the shake at full strength.
    /// </summary>
    public void DoShakeCamera()
    {
        shakeTimeElapsed = 0f;
        isShaking = true;
    }
}
