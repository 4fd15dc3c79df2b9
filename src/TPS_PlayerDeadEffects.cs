/*
 * Plays the player's death effects. TriggerExplotion sprays blood, launches drops and turns the
 * renderer black, and Update hides the renderer once 0.1 s have passed; TriggerCollition plays
 * only the small blood burst. Each trigger sets triggerDead, which starts the Update timer, and
 * when blackTime runs out Update moves the type to Solved, after which it does nothing more.
 */
using UnityEngine;

public class TPS_PlayerDeadEffects : MonoBehaviour
{
    private enum DeadType { Explotion, Collition, Solved}
    private DeadType deadtype;

    private float blackTime = 0.1f;
    private string colorName = "_Color";

    private bool triggerDead;

    [SerializeField] private Renderer rendo;
    [SerializeField] private ParticleSystem bloodParticlesSmall;
    [SerializeField] private ParticleSystem bloodParticles;

    [SerializeField] private BloodDrop_Launcher bloodLauncher;
    void Update()
    {
        if (!triggerDead)
        {
            return;
        }

        switch (deadtype)
        {
            case DeadType.Explotion:
                {
                    blackTime -= Time.deltaTime;

                    // Returning here skips the state change until blackTime has passed zero.
                    if(blackTime > 0)
                    {
                        return;
                    }

                    rendo.gameObject.SetActive(false);
                    deadtype = DeadType.Solved;
                    break;
                }
            case DeadType.Collition:
                {
                    blackTime -= Time.deltaTime;

                    if (blackTime > 0)
                    {
                        return;
                    }

                    deadtype = DeadType.Solved;
                    break;
                }
        }
    }

    public void TriggerExplotion()
    {
        triggerDead = true;

        bloodParticles.Play();
        bloodLauncher.SpawnBlood();

        rendo.material.SetColor(colorName, Color.black);

        deadtype = DeadType.Explotion;
    }

    public void TriggerCollition()
    {
        triggerDead = true;

        bloodParticlesSmall.Play();

        deadtype = DeadType.Collition;
    }
}
