/*
 * On the first trolley trigger, shakes the camera, plays the hit sounds and animation, and stops
 * the train. Update then counts down 3.5 seconds and finishes and saves the stage.
 */
using UnityEngine;

public class OnlyHuman_Human : MonoBehaviour
{
    [SerializeField] private Trolley_MovementAnimation train;

    [SerializeField] private Animator anim;

    [SerializeField] private Sound_SoundPlayer sounds;
    [SerializeField] private AudioSource hitSound;

    private string hitAnim = "Hit";

    bool collitionDone;
    bool exitLevel;
    float waitForLevelEnd = 3.5f;

    private void Update()
    {
        if (!exitLevel) return;

        waitForLevelEnd -= Time.deltaTime;
        if (waitForLevelEnd > 0) return;

        // exitLevel is cleared right after this call, so the stage is finished only once.
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
        
        exitLevel = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        // Only a trolley collision sets collitionDone, so other colliders pass through with no
        // effect.
        if (collitionDone) return;

        if (col.transform.tag == "Trolley")
        {
            CameraFollow.instance.DoShakeCamera();
            sounds.Play("Hit");
            sounds.Play("Ouch");
            hitSound.Play();
            collitionDone = true;
            exitLevel = true;
            anim.CrossFade(hitAnim, 0.2f);
            train.move = false;
            train.shake = false;
        }
    }
}
