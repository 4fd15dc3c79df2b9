/*
 * Singleton that turns HG_Manager's trolley movement into visual and audio feedback. Each frame
 * until a win or loss is set, it feeds the scroller and Sisyphus with movement times multiplier
 * and the trolley with raw movement. After a win it also scrubs both win animations over 3.6
 * seconds. Other methods relay pop-up, station, death and end-of-stage events to the matching
 * components.
 */
using UnityEngine;

public class HG_FeedbackMaster : MonoBehaviour
{
    public static HG_FeedbackMaster instance;

    [SerializeField] private HG_Feedback_LevelScroller scroller;
    [SerializeField] private HG_Feedback_Sisyphus sisyphus;
    [SerializeField] private HG_Feedback_Trolley trolley;
    [SerializeField] private HG_PopUpManager popUps;
    [SerializeField] private Camera_HandheldSimulator cam;

    [Space(5)]
    [SerializeField] private AudioSource[] people;
    [SerializeField] private AudioSource splat;
    [SerializeField] private ParticleSystem ps;

    bool stageEnded;
    bool manualFeed;

    float nTCounter;
    float nTDuration = 3.6f;

    private void Awake()
    {
        // The last instance to wake becomes the shared one; HG_Manager.instance must exist before
        // the first Update reads it.
        instance = this;
    }

    void Update()
    {
        if (!stageEnded)
        {
            scroller.Feedback(HG_Manager.instance.trolleyMovement * HG_Manager.instance.multiplier);
            sisyphus.Feedback(HG_Manager.instance.trolleyMovement * HG_Manager.instance.multiplier);
            trolley.Feedback(HG_Manager.instance.trolleyMovement);
        }

        if (!manualFeed) return;

        nTCounter += Time.deltaTime;
        nTCounter = Mathf.Clamp(nTCounter, 0f, nTDuration);

        // Normalized win progress from 0 to 1, e.g. 1.8 seconds in gives 0.5; it holds at 1 once
        // the counter is clamped.
        float nT = nTCounter / nTDuration;

        sisyphus.WinAnimation(nT);
        trolley.WinAnimation(nT);
    }

    public void ActivatePopUps()
    {
        popUps.spamSpam = true;
    }

    public void DeactivatePopUps()
    {
        popUps.StopAllPopUps();
    }

    public void ActivateStation()
    {
        scroller.moveStation = true;
    }

    public void SetWinFeedback()
    {
        sisyphus.SetWinAnim();
        trolley.SetWinAnim();
        stageEnded = true;
        manualFeed = true;
    }

    public void SetLoseFeedback()
    {
        sisyphus.SetLoseAnim();
        trolley.SetLoseAnim();
        stageEnded = true;
    }

    public void Feedback_KillSishyphus()
    {
        sisyphus.Kill();
        cam.DoShakeCamera();
    }

    public void Feedback_KillHumans()
    {
        foreach (AudioSource human  in people)
        {
            human.Play();
        }

        ps.Play();
        splat.Play();

        cam.DoShakeCamera();
    }

}
