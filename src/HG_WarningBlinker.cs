/*
 * Toggles the warning image's alpha between 0 and 1 every 0.125 s, a full blink each 0.25 s, and
 * keeps its colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class HG_WarningBlinker : MonoBehaviour
{
    [SerializeField]
    private Image warning;
    private float time = 0.125f;
    private bool blink;
    private float counter;



    void Update()
    {
        counter -= Time.deltaTime;
        if (counter > 0f)
            return;

        blink = !blink;
        counter = time;
        warning.color = new Color(warning.color.r, warning.color.g, warning.color.b, blink ? 0 : 1);
    }
}
