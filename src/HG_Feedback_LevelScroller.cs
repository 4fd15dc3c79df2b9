/*
 * Moves the scroller toward z = -100 at 1.4 units per second times the multiplier and snaps it
 * back to 0 on arrival, giving a looping scroll. While moveStation is set, the station shifts by
 * the same step.
 */
using UnityEngine;

public class HG_Feedback_LevelScroller : MonoBehaviour
{
    [SerializeField]private Transform scroller;
    [SerializeField] private Transform station;

    float scrollSpeed = 1.4f;
    float target = -100;

    public bool moveStation= true;

    public void Feedback(float multiplier)
    {
        float ogPos = scroller.position.z;

        float newZ= Mathf.MoveTowards(ogPos, target, scrollSpeed * Time.deltaTime * multiplier);

        // The step is measured before the wrap, so the station never jumps by the 100-unit reset.
        float thisTimeMvst = newZ - ogPos;

        if (newZ == target)
        {
            newZ = 0;
        }

        scroller.position = Vector3.forward * newZ;

        if (!moveStation) return;

        station.position += Vector3.forward * thisTimeMvst;
    }
}
