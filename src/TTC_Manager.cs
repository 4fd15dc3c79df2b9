/*
 * Scores the organ stage. Each organ reports a win or loss by ID, and the matching HUD icon
 * switches sprite and pops. A saved organ also releases the stretcher being dragged. Once five
 * organs are reported, the stage finishes with either player points or pity points, and
 * resultReady keeps LoseStage to one run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TTC_Manager : MonoBehaviour
{
    public static TTC_Manager instance;

    bool resultReady;

    [SerializeField] Image[] organs;
    [SerializeField] float duration = 0.35f;

    [Space(10)]
    [Header("Patients")]
    [SerializeField] TTC_PatientMover mover;
    [SerializeField] TTC_PatientWaiting[] patients;

    [Space(30)]
    [SerializeField] Sprite[] heart_Sprites;
    [SerializeField] Sprite[] lungs_Sprites;
    [SerializeField] Sprite[] liver_Sprites;
    [SerializeField] Sprite[] kidney_Sprites;

    [Space(10)]
    [SerializeField] AnimationCurve win;
    [SerializeField] AnimationCurve lose;
    [SerializeField] Sound_SoundPlayer trolleySound;

    /// <summary>
    /// Wins alone decide the outcome, while organCount counts every reported organ.
    /// </summary>
    int winOrganCount;
    int loseOrganCouunt;
    int organCount;

    private void Awake()
    {
        instance = this;
    }
    public void SetWinOrgan(int organID)
    {
        UpdateHud(organID, true);
        mover.DisconectStretcher();

        organCount += 1;
        winOrganCount += 1;

        // With five wins, the player's points are granted before the finish check below.
        if(winOrganCount >= 5)
        {
            WinGame();
        }

        // Both win and loss paths count toward the five needed to finish; fewer than five saved
        // loses the stage.
        if(organCount >= 5)
        {
            if (winOrganCount < 5)
            {
                LoseStage();
            }
            else
            {
                FinishTheStage();
            }
        }
    }

    public void SetLoseOrgan(int organID)
    {
        UpdateHud(organID, false);
        // Reaching five here loses the stage, since this organ was not saved.
        organCount += 1;

        if(organCount >= 5)
        {
            LoseStage();
        }
    }

    public void StopMovement(TTC_PatientWaiting patient)
    {
        mover.DisconectStretcher(patient);
    }

    void PlayLose()
    {
        Sound_SoundPlayer.instance.Play("Lose");
    }

    public void LoseStage()
    {
        if (resultReady)
        {
            return;
        }

        resultReady = true;
        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();

        FinishTheStage();
        // The lose sound plays three seconds later, through Invoke by name.
        Invoke("PlayLose", 3);
    }

    public void TrolleyHitDonor()
    {
        // The trolley loop starts fading one second after the hit and fades over two seconds.
        Invoke("TrolleySoundStop", 1); 
    }

    private void TrolleySoundStop()
    {
        trolleySound.FadeOut("Loop", 2f);
    }

    void WinGame()
    {
        InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
    }

    void FinishTheStage()
    {
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(5);
    }

    void UpdateHud(int organID, bool won)
    {
        // IDs are 1-based, so the HUD needs five images; IDs 4 and 5 share the kidney sprites.
        // Index 0 of each pair is the saved look and index 1 the lost one. An ID outside 1..5
        // skips the switch but still indexes the array for the pop.
        switch (organID)
        {
            case 1:
                organs[organID - 1].sprite = won ? heart_Sprites[0] : heart_Sprites[1];
                break;

            case 2:
                organs[organID - 1].sprite = won ? lungs_Sprites[0] : lungs_Sprites[1];
                break;

            case 3:
                organs[organID - 1].sprite = won ? liver_Sprites[0] : liver_Sprites[1];
                break;

            case 4:
                organs[organID - 1].sprite = won ? kidney_Sprites[0] : kidney_Sprites[1];
                break;

            case 5:
                organs[organID - 1].sprite = won ? kidney_Sprites[0] : kidney_Sprites[1];
                break;
        }

        StartCoroutine(Feedback(organs[organID - 1], won ? win : lose));
    }

    IEnumerator Feedback(Image sprite, AnimationCurve curve)
    {
        // Scales the icon along the curve for duration seconds, then sets it to exactly 1 in case
        // the last frame overshot.
        float counter = 0;
        while (counter < duration)
        {
            counter += Time.deltaTime;

            float val = curve.Evaluate(counter / duration);
            sprite.rectTransform.localScale = Vector3.one * val;

            yield return null;
        }

        sprite.rectTransform.localScale = Vector3.one;
    }
}
