/*
 * Drives one tied-up victim: it starts a random idle animation, voices fear when the camera sees
 * it during play, and reacts to the trolley. Update polls CameraFollow.IsInSight in one of two
 * ways: continuously, starting and stopping the voice on each change, or once, starting it the
 * first time the victim is seen. A trolley hit runs the death effects, fires the extra event and
 * may add to the kill count. After a hit, or after TurnOffHuman, the deactivated flag stops all
 * sight checks, and ResetTheVoice lets the one-shot voice fire again.
 */
using UnityEngine;

public class Human_TiedHuman : MonoBehaviour
{
    [SerializeField] bool skipBodyCount;

    [Space(20)]
    [SerializeField] Collider collision;
    [SerializeField] GameObject mesh;
    [SerializeField] Animator anim;
    [SerializeField] string[] animNames;
    [SerializeField] ParticleSystem bloodSplat;
    [SerializeField] BloodDrop_Launcher bloodEffect;
    bool soundPlayed;

    [Space(10)]
    [SerializeField] bool checkVoiceInAndOut;
    bool currentOnCamera;
    bool previusOnCamera;

    [SerializeField] Humna_Voices voices;
    [SerializeField] Sound_SoundPlayer sound;

    [Space(20)]
    [Header("ExtraOnHitBeheaviour")]
    [SerializeField] UnityEngine.Events.UnityEvent actionToInvoke;

    bool deactivated;

    void Start()
    {
        // A random clip plus a random normalized start point (0 to 1) keeps neighbouring victims
        // out of step; animNames needs at least one entry.
        string myAnim = animNames[Random.Range(0, animNames.Length)];
        float myOffSet = Random.Range(0f, 1f);

        anim.Play(myAnim, 0, myOffSet);
    }

    void Update()
    {
        if (InGameMasters_LevelFlowController.instance == null) { return; }
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) { return; }
        if (CameraFollow.instance == null) { return; }

        if (deactivated) { return; }


        if (checkVoiceInAndOut)
        {
            // Edge detection: the voice calls happen only on the frame visibility flips, not on
            // every frame it stays the same.
            previusOnCamera = currentOnCamera;
            currentOnCamera = CameraFollow.instance.IsInSight(transform);

            if (previusOnCamera != currentOnCamera)
            {
                if (currentOnCamera)
                {
                    voices.StartVoice();
                }
                else
                {
                    voices.StopVoice();
                }
            }
            // This mode returns here, so the one-shot branch below never runs for it.
            return;
        }

        if (soundPlayed) { return; }

        if (CameraFollow.instance.IsInSight(transform))
        {
            voices.StartVoice();
            soundPlayed = true;
        }

    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley")
        {
            if (CameraFollow.instance != null)
            {
                CameraFollow.instance.DoShakeCamera();
            }

            // Disabling the collider stops a second trolley contact from repeating the death.
            collision.enabled = false;
            // The dead keep their death scream; the sight-based voice stops here.
            deactivated = true;
            mesh.gameObject.SetActive(false);
            bloodSplat.Play();
            bloodEffect.SpawnBlood();
            
            voices.DeathScream();
            sound.Play("Splat");
            actionToInvoke.Invoke();

            // The kill is not counted when skipBodyCount is set, when no level flow controller
            // exists, or once the level is fading out.
            if (skipBodyCount) { return; }

            if (InGameMasters_LevelFlowController.instance == null) { return; }
            if (InGameMasters_LevelFlowController.instance.state == InGameMasters_LevelFlowController.InGameStates.GameFadeOut) { return; }

            GM_PlayerData.instance.AddToKillCount();
        }
    }

    public void ResetTheVoice()
    {
        voices.StopVoice();
        // soundPlayed is cleared one second after the voice stops, so after that the one-shot
        // branch in Update can start the voice again on the next sighting.
        Invoke("ResetTheVoiceSecondPart", 1f);
    }

    void ResetTheVoiceSecondPart()
    {
        soundPlayed = false;
    }

    public void TurnOffHuman()
    {
        deactivated = true;
        anim.enabled = false;
        sound.StopAll();
    }

}
