/*
 * The first time the trolley enters this trigger, plays the win sound, triggers the lever and
 * scrubs the lever animation from its end back to its start along curve.
 */
using UnityEngine;

public class KindaYourProblem_ActivataLastTrack : MonoBehaviour
{
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private AnimationCurve curve;
    [SerializeField]
    private TrainControl_TrainInteraction_Lever lever;

    private float start = 1f, speed = 2f;
    private bool moveLever;
    private float target;
    private bool lastTrackReady;



    void Start()
    {
        // Holds the clip at normalized time 1 until the trolley arrives.
        anim.Play("Lever", 0, start);
    }


    void Update()
    {
        if (!moveLever)
            return;

        // target stays at its default 0 here, so at speed 2 the value start reaches 0 in half a
        // second.
        start = Mathf.MoveTowards(start, target, speed * Time.deltaTime);
        float st = curve.Evaluate(start);

        anim.Play("Lever", 0, st);
        moveLever = start == target ? false : true;
    }



    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley")
        {
            if (lastTrackReady)
                return;
            
            ActivateTheThing();
            Sound_SoundPlayer.instance.Play("Win");
            lastTrackReady = true;
        }
    }



    [ContextMenu("HERE")]
    private void ActivateTheThing()
    {
        moveLever = true;
        lever.TriggerLeverFromScript();
    }
}
