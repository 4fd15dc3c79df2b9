/*
 * Animates the Sisyphus figure by state: while Pushing, each Feedback call writes the multiplier
 * into the animator's "Multiplier" float. SetLoseAnim and SetWinAnim end that, and the former also
 * plays the cry sound and the "Fail" clip. WinAnimation scrubs the "Win" clip to a normalized
 * time. Kill hides the figure, stops its animator and plays particles, blood and death sounds.
 */
using UnityEngine;

public class HG_Feedback_Sisyphus : MonoBehaviour
{
    #region VARIABLES

    [SerializeField] SisyphusState state;

    string push_Name = "Push";
    string win_Name = "Win";
    string fail_Name = "Fail";
    string multiplier_Name = "Multiplier";

    [Space(20)]
    [SerializeField] private Animator anim;

    [Space(20)]
    [SerializeField] private Renderer sisyphusRenderer;

    [SerializeField] private ParticleSystem particles;
    [SerializeField] private BloodDrop_Launcher blood;

    [Space(5)]
    [SerializeField] private Sound_SoundPlayer soundPlayer;

    #endregion

    #region METHODS

    public void Feedback(float multiplier)
    {
        switch (state)
        {
            case SisyphusState.Pushing:
                anim.SetFloat(multiplier_Name, multiplier);
                break;
            case SisyphusState.Fail:
                break;
            case SisyphusState.Win:
                break;
            default:
                break;
        }
    }

    public void SetLoseAnim()
    {
        state = SisyphusState.Fail;

        soundPlayer.Play("Cry");
        anim.Play(fail_Name);
    }

    public void SetWinAnim()
    {
        state = SisyphusState.Win;
    }

    public void WinAnimation(float nT)
    {
        anim.Play("Win", 0, nT);
    }

    public void Kill()
    {
        sisyphusRenderer.enabled = false;
        anim.enabled = false;

        particles.Play();
        blood.SpawnBlood();

        soundPlayer.Play("Splat");
        soundPlayer.Stop("Cry");
        soundPlayer.Play("Die");
    }

    #endregion

    private enum SisyphusState
    {
        
        /// <summary>
        /// Pushing is the first member, so it is the default unless the inspector sets another
        /// state.
        /// </summary>
        Pushing,
        Fail,
        Win,
    }

}
