/*
 * Brings the trolley to a stop once it enters this trigger. Its speed, shake and loop volume ease
 * down over a fixed window of its elapsed time, and then the stage ends.
 */
using UnityEngine;

public class BL_SlowDowner : MonoBehaviour
{
    [SerializeField] private Trolley_MovementAnimation trolley;
    [SerializeField] private Sound_SoundPlayer soundPlayer;
    private float stopStartTime = 13.3f;
    private float stopEndTime = 14.65f;
    private float stopTh = 0.1f;
    private float ogSpeed;
    private float currentSpeed;
    private bool stopStart;
    private bool actionDone;

    private void Start()
    {
        // The speed at Start is the reference that the ramp scales down from.
        currentSpeed = trolley.Speed;
        ogSpeed = currentSpeed;
    }
    private void Update()
    {
        if (actionDone) return;
        // Nothing happens until the trolley has entered the trigger, and nothing happens after the
        // stop has run once.
        if (!stopStart) return;

        // The stop fires at 14.65 − 0.1 = 14.55 s, before the ramp reaches zero speed.
        if (trolley.GetElapsedTime() >= stopEndTime - stopTh)
        {
            trolley.FeedTrolleyShake(0);
            trolley.AudioFeedback_UpdateLoopVolume(0);
            soundPlayer.FadeOut("Break", 0.1f);
            soundPlayer.Play("Cheer"); 

            trolley.enabled = false;
            actionDone = true;
            FinishTheStage();
            return;
        }
        if (trolley.GetElapsedTime() >= stopStartTime)
        {
            // The arguments are reversed so the factor falls from 1 at 13.3 s to 0 at 14.65 s;
            // e.g. at 13.975 s it is 0.5 and the speed is half of ogSpeed. Shake and loop volume
            // follow the same ratio.
            float lerp = Mathf.InverseLerp(stopEndTime, stopStartTime, trolley.GetElapsedTime());

            float currentSpeed = Mathf.Lerp(0, ogSpeed, lerp);
            trolley.Speed = currentSpeed;
            trolley.FeedTrolleyShake(trolley.Speed / ogSpeed);
            trolley.AudioFeedback_UpdateLoopVolume(trolley.Speed / ogSpeed);
        }
    }

    private void FinishTheStage()
    {
        InGameMasters_LevelFlowController.instance.GivePlayerPoints();
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(3f);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley")
        {
            trolley.AudioFeedback_GetAudioSource();
            stopStart = true;
            soundPlayer.Play("Break");
        }
    }

}
