/*
 * Slides a door four units along its local forward axis after OpenDoor, eased by a curve, and
 * reports the step ended when the slide completes.
 */
using UnityEngine;

public class AG_Door : MonoBehaviour
{
    [Space(10)]
    [SerializeField] private float moveSpeed = 1.25f;

    [SerializeField] private Transform door;
    [SerializeField] private AnimationCurve moveCurve;
    private float counter;
    private bool move;
    [SerializeField] private AudioSource source;

    private void Update()
    {
        if (!move) { return; }

        // At the default speed of 1.25 the slide takes 0.8 seconds; clamping lets counter reach
        // exactly 1 so the end check fires.
        counter += Time.deltaTime * moveSpeed;
        counter = Mathf.Clamp01(counter);

        door.localPosition = Vector3.Lerp(Vector3.zero, Vector3.forward * 4f, moveCurve.Evaluate(counter));

        if(counter == 1f)
        {
            AG_Manager.instance.ActionEnded();
            move = false;
        }
    }

    public void OpenDoor()
    {
        move = true;
        source.Play();
    }
}
