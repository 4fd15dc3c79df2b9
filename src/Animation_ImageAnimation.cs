/*
 * Cycles a UI Image through the sprite frames in an endless loop. Each enable restarts it at the
 * first frame. fps is counted down by deltaTime, so it holds seconds per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Animation_ImageAnimation : MonoBehaviour
{
    [SerializeField] private Image rendo;
    private float fpsCounter;

    [Space(10)]
    [SerializeField] private float fps = 0.05f;
    [SerializeField] private Sprite[] frames;
    private int index;

    private void OnEnable()
    {
        index = 0;
        rendo.sprite = frames[index];
        fpsCounter = fps;
    }

    private void Update()
    {
        fpsCounter -= Time.deltaTime;

        if (fpsCounter > 0)
            return;

        // The modulo wraps back to the start, so with 4 frames the index runs 3 then 0.
        index = (index + 1) % frames.Length;
        rendo.sprite = frames[index];
        fpsCounter = fps;
    }
}
