/*
 * Runs a timed shutdown sequence after the trolley reaches the stage trigger. StartFreeze sets
 * Time.timeScale to 0, pauses music, saves progress and switches the director to Credits. It also
 * turns off and disables the humans and voices, turns off the trolley and starts the glitch audio.
 * Update then walks through ErrorStates, each step waiting out the counter on unscaled time, which
 * keeps running while game time is stopped. The last step restores time and music, resets the
 * scene and returns to the title screen; LoadScene has no case, so only FreezeIT still runs.
 */
using UnityEngine;

public class TTSStage_Manager : MonoBehaviour
{
    /// <summary>
    /// Each step of the sequence lasts 5 s, so the path from StartFreeze to the reset takes about
    /// 20 s of real time.
    /// </summary>
    private float timer = 5;
    /// <summary>
    /// Real-time delay, about 0.05 s after StartFreeze, before FreezeIT calls dGlitch.FREEZEIT.
    /// </summary>
    private float waitTime = 0.05f;
    private ErrorStates states;
    [SerializeField] private Human_TiedHuman[] humans;
    [SerializeField] private Humna_Voices[] voices;
    [SerializeField] private Trolley_MovementAnimation trolley;
    [SerializeField] private LeverHud_Shower leverHUD;
    [SerializeField] private CameraFollow camFollow;
    [SerializeField] private GameObject screenBlocker;
    [SerializeField] private GameObject pointCanvas;

    [SerializeField] private Kino.DigitalGlitch dGlitch;
    [SerializeField] private Sound_SoundPlayer humanPlayer, trolleyPlayer;
    [SerializeField] private AudioSource glitchWin;
    [SerializeField] private AudioSource glitchSong;

    private float counter = 0;
    private bool freeze = false;

    private void Update()
    {
        // Runs before the switch in every state, including NoError, but returns at once while
        // freeze is false.
        FreezeIT();
        switch (states) {

            case ErrorStates.PlayingGlitch:
                if (TimeWaiter()) {

                    glitchWin.Play();
                    // TimeWaiter leaves the counter at or below 0, so each step reloads it before
                    // changing state.
                    counter = timer;
                    states = ErrorStates.PlayingWin;
                }
                break;

            case ErrorStates.PlayingWin:
                if (TimeWaiter()) {
                    counter = timer;
                    states = ErrorStates.WaitABit;
                }
                break;

            case ErrorStates.WaitABit:
                if (TimeWaiter()) {

                    dGlitch.enabled = false;
                    screenBlocker.SetActive(true);
                    pointCanvas.SetActive(false);
                    trolleyPlayer.Stop("Glitch");
                    humanPlayer.Stop("Glitch");
                    glitchSong.Stop();

                    counter = timer;
                    states = ErrorStates.AllFreezed;
                }
                break;

            case ErrorStates.AllFreezed:
                if (TimeWaiter()) {

                    // Undoes the time stop and music pause made in StartFreeze.
                    Time.timeScale = 1;
                    GM_MusicMaster.instance.Pauser(false);
                    GM_SceneLoader.instance.GoToReset();
                    GM_GameDirector.instance.ChangeGameState(GM_GameDirector.GameState.TitleScreen);

                    states = ErrorStates.LoadScene;
                }
                break;
        }
    }

    public void StartFreeze()
    {
        Time.timeScale = 0;

        GM_MusicMaster.instance.Pauser(true);
        GM_MusicMaster.instance.PurgeSong();
        GM_ControlManager.instance.MouseColor_SetMouseInstant(false);

        GM_PlayerData.instance.SetHasPlayerPlayedTheStageOnceBefore();
        GM_PlayerData.instance.CheckStagesProgress();
        GM_PlayerData.instance.SaveThegame();

        GM_GameDirector.instance.ChangeGameState(GM_GameDirector.GameState.Credits);

        leverHUD.enabled = false;
        camFollow.enabled = false;

        dGlitch.intensity = 0.5f;
        // Arms FreezeIT, which fires once waitTime has run down.
        freeze = true;
        foreach (var hmn in humans) {

            hmn.TurnOffHuman();
            hmn.enabled = false;
        }
        foreach (var vc in voices) {
            
            vc.TurnOffVoices();
            vc.enabled = false;
        }
        trolley.TurnOffTrolley();

        trolleyPlayer.Play("Glitch");
        humanPlayer.Play("Glitch");
        glitchSong.Play();

        counter = timer;
        states = ErrorStates.PlayingGlitch;
    }

    private void FreezeIT()
    {
        if (!freeze) {
            return;
        }
        waitTime -= Time.unscaledDeltaTime;
        if (waitTime > 0) {
            return;
        }
        dGlitch.FREEZEIT();
        freeze = false;
    }

    private bool TimeWaiter()
    {
        // Example: a counter of 5 at 60 frames per second returns true after about 300 frames.
        counter -= Time.unscaledDeltaTime;
        return counter <= 0;
    }

    private enum ErrorStates
    {
        NoError, PlayingGlitch, PlayingWin, WaitABit, AllFreezed, LoadScene
    }
}
