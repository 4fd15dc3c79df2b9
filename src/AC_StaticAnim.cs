using UnityEngine;

/// <summary>
/// The static noise over a camera feed: a short flash when the feed changes, or noise that stays
/// once the cameras are lost.
/// </summary>
public class AC_StaticAnim : MonoBehaviour
{
    public enum StaticType
    {
        Flash, Stay
    }

    [SerializeField] private GameObject staticNoise;
    [SerializeField] private float flashTime = 0.25f;

    private float flashCounter;

    public void SetStatic(StaticType type)
    {
        staticNoise.SetActive(true);
        flashCounter = type == StaticType.Flash ? flashTime : float.PositiveInfinity;
    }

    private void Update()
    {
        if (!staticNoise.activeSelf) return;
        flashCounter -= Time.deltaTime;
        if (flashCounter <= 0f) staticNoise.SetActive(false);
    }
}
