/*
 * Fades every TextMeshProUGUI under this object from transparent to opaque together, then disables
 * this component.
 */
using UnityEngine;
using TMPro;

public class Terminus_FadeText : MonoBehaviour
{
    TextMeshProUGUI[] alltext;
    private float alphaSpeed;

    private void Awake()
    {
        // Collected in Awake so that Start can zero the alpha; Update reads the first entry as the
        // shared alpha, so the array needs at least one element.
        alltext=GetComponentsInChildren<TextMeshProUGUI>();
    }

    private void Start()
    {
        foreach (TextMeshProUGUI text in alltext)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        }
    }

    private void Update()
    {
        var alpha = alltext[0].color.a;
        // At 0.5 per second, the fade from 0 lasts two seconds.
        alpha = Mathf.MoveTowards(alpha, 1f, 0.5f * Time.deltaTime);

        foreach (TextMeshProUGUI text in alltext)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);            
        }

        if (alpha == 1)
        {
            this.enabled = false;
        }
    }
}
