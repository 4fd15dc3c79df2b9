/*
 * Loops a UI Image through the sprite frames, changing frame each time the fps countdown (in
 * seconds) runs out. Each enable restarts it at the first frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Animation_UIImageAnimation : MonoBehaviour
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

        index++;
        // Past the last frame the index returns to 0. With 3 frames it runs 0, 1, 2, 0.
        index = index > frames.Length - 1 ? 0 : index;

        rendo.sprite = frames[index];
        fpsCounter = fps;
    }
}
