/*
 * Plays the sprite frames once on a SpriteRenderer, one frame per fps seconds, and then switches
 * off its own GameObject. Enabling it again replays the frames from the first one.
 */
using UnityEngine;

public class Animation_SpriteAnimation : MonoBehaviour
{
    [SerializeField] private SpriteRenderer rendo;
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
        
        // This branch runs once the last frame has been shown for its full time. The object then
        // deactivates itself, and OnEnable resets the index the next time it is activated.
        if(index > frames.Length - 1)
        {
            gameObject.SetActive(false);
            return;
        }
        
        rendo.sprite = frames[index];
        fpsCounter = fps;
    }
}
