/*
 * Blinks a sprite by toggling its renderer every half second, which gives a one-second on/off
 * cycle.
 */
using UnityEngine;

public class ANR_Feedback_StopLightBlink : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    private float counter;
    private float blinkTime = 0.5f;
    private bool blink = true;

    void Update()
    {
        // counter starts at zero, so the first toggle, which hides the sprite, happens on the
        // first frame.
        counter -= Time.deltaTime;
        if (counter > 0f)
        {
            return;
        }
        blink = !blink;

        spriteRenderer.enabled = blink;

        counter = blinkTime;
    }
}
