/*
 * Blink(true) shows the arrow and toggles its visibility every 0.2 seconds of scaled time;
 * Blink(false) stops the toggling and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MTR_ArrowBlink : MonoBehaviour
{
    [SerializeField] private Image arrow;
    private float time = 0.2f;
    private bool blink;
    private float counter;

    private void Update()
    {
        if (!blink) return;

        counter -= Time.deltaTime;
        if (counter > 0) return;

        arrow.enabled = !arrow.enabled;
        counter = time;
    }

    public void Blink(bool onOff)
    {
        blink = onOff;

        arrow.enabled = onOff;
        counter = time;
    }
}
