/*
 * Cycles a UI image through a sprite list on unscaled time, so it keeps animating when
 * Time.timeScale is zero; fps is seconds per frame, not frames per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cursor_Animation : MonoBehaviour
{
    [SerializeField] private Image cursor;
    [SerializeField] private float fps = .2f;
    private float counter = 0;

    [Space(15)]
    [SerializeField] private Sprite[] anim;

    private int i;

    private void Update()
    {
        counter -= Time.unscaledDeltaTime;
        if (counter <= 0)
        {
            // Counter starts at zero, so the first Update advances immediately and shows anim[1]
            // first; the modulo wraps after the last sprite, and an empty anim array throws here.
            i = (i + 1) % anim.Length;
            cursor.sprite = anim[i];
            counter = fps;
        }
    }
}
