/*
 * Screen-space HUD for one register. Follow maps a world point to canvas-local coordinates each
 * frame, SetFill shows the fill ratio, and ExtraTimeFeedback animates the "+N" text rising and
 * fading over duration using the movement and alphare curves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SC_RegisterHUD : MonoBehaviour
{
    [SerializeField] private RectTransform canvas;
    [SerializeField] private RectTransform recttoMove;

    [SerializeField] private Image filler;

    [SerializeField] private TMPro.TextMeshProUGUI extraTime;
    /// <summary>
    /// Local units the text rises over one feedback.
    /// </summary>
    private float extraUp = 120f;
    private float duration = 1.2f;


    [Space(20)]
    [SerializeField] private AnimationCurve movement;
    [SerializeField] private AnimationCurve alphare;

    private Vector3 ogTexPos;
    private Vector3 addedTexPos;

    private float time;

    private void Start()
    {
        ogTexPos = extraTime.rectTransform.localPosition;
        addedTexPos = ogTexPos + Vector3.up * extraUp;

        extraTime.gameObject.SetActive(false);

        // Text is set once here from the stage manager's value.
        extraTime.text = "+" + SC_StageManager.instance.extraTimeToGive.ToString() + "″";
    }


    public void Follow(Vector3 position)
    {
        Vector3 screenPos = Camera.main.WorldToViewportPoint(position);

        // Viewport 0 to 1 times canvas size, minus half the size, gives an offset from the canvas
        // centre; on a 1920 by 1080 canvas, viewport (0.75, 0.5) gives (480, 0).
        Vector3 desiredPosition = new Vector3(screenPos.x * canvas.sizeDelta.x - canvas.sizeDelta.x * .5f,
            screenPos.y * canvas.sizeDelta.y - canvas.sizeDelta.y * .5f, 0);


        recttoMove.localPosition = desiredPosition;
    }

    public void SetFill(int current, int max)
    {
        // Example: 3 of 6 gives a fill of 0.5.
        filler.fillAmount = (float)current / (float)max;
    }


    // A new feedback stops the running one, as both share the time field.
    private Coroutine extraTimeRoutine;
    public void ExtraTimeFeedback()
    {
        // Stopping the old routine keeps two runs from sharing time.
        if (extraTimeRoutine != null) StopCoroutine(extraTimeRoutine);
        extraTimeRoutine = StartCoroutine(ExtraTime());
    }

    private IEnumerator ExtraTime()
    {
        time = 0f;


        // Made transparent before activation so the text does not appear for a frame at full
        // alpha.
        extraTime.color = new Color(extraTime.color.r, extraTime.color.g, extraTime.color.b, 0f);
        extraTime.gameObject.SetActive(true);

        while (time < duration)
        {
            time += Time.deltaTime;

            // Can pass 1 on the last frame; the snap after the loop sets the end state.
            float p = time / duration;
            

            float upness = movement.Evaluate(p);
            float clear = alphare.Evaluate(p);


            extraTime.color = new Color(extraTime.color.r, extraTime.color.g, extraTime.color.b, clear);

            extraTime.rectTransform.localPosition = Vector3.Lerp(ogTexPos, addedTexPos, upness);
            

            yield return null;
        }


        // Ends at the raised position, fully transparent and hidden.
        extraTime.rectTransform.localPosition = addedTexPos;
        extraTime.color = new Color(extraTime.color.r, extraTime.color.g, extraTime.color.b, 0f);

        extraTime.gameObject.SetActive(false);
    }
}
