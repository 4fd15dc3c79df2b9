/*
 * Gives a 3D button squash feedback and forwards presses. Each mouse enter, press or exit starts a
 * short coroutine that scales the button's Y axis along its own curve. A press also passes
 * buttonID to the input handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Petlove_Button : MonoBehaviour
{
    [SerializeField] private Petlover_Input input;
    [SerializeField] private string buttonID;

    [Space(20)]
    [SerializeField] private Transform button;
    [SerializeField] private AnimationCurve mouse_Enter;
    [SerializeField] private AnimationCurve mouse_Exit;
    [SerializeField] private AnimationCurve mouse_Click;

    private float duration = 0.075f;
    /// <summary>
    /// Every running feedback coroutine shares this timer, so starting a new one resets the elapsed
    /// time of any that is still running.
    /// </summary>
    private float counter;

    private void OnMouseEnter()
    {
        StartCoroutine(ButtonFeedback(mouse_Enter));
    }

    private void OnMouseDown()
    {
        StartCoroutine(ButtonFeedback(mouse_Click));
        input.Button_Press(buttonID);
    }
    private void OnMouseExit()
    {
        StartCoroutine(ButtonFeedback(mouse_Exit));
    }

    private IEnumerator ButtonFeedback(AnimationCurve curve)
    {
        counter = 0;

        while (counter < duration)
        {
            counter += Time.deltaTime;
            button.localScale = new Vector3(1f, 1 * curve.Evaluate(counter / duration), 1f);
            yield return null;
        }

        button.localScale = new Vector3(1f, 1 * curve.Evaluate(1f), 1f);
    }
}
