/*
 * Scene-wide hub for the trolley level, reached through the static instance set in Awake. It holds
 * an availability flag for each of the three rails, counts people run over onto a HUD text, and
 * runs the lose and win endings. Lose moves the explosion to the trolley's pose, hides the in-game
 * trolleys and stops feedback. Two seconds later it hands off to the level flow controller.
 */
using TMPro;
using UnityEngine;
public class TrolleyVu_Manager : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so the last manager to wake is the one others reach.
    /// </summary>
    public static TrolleyVu_Manager instance;
    //**
    //** HUD
    //** ======================================
    [Header("HUD")]
    [Space(5)]
    [SerializeField]
    TextMeshProUGUI shower;
    [SerializeField]
    int peopleRunnedOver;
    //**
    //** rails availability
    //** ======================================
    public enum TrolleyVu_RailSelector
    {
        LeftRail, CenterRail, RightRail
    }
    [Header("RAILS")]
    [Space(5)]
    public bool _railAAvailable;
    public bool _railBAvailable;
    public bool _railCAvailable;
    //**
    //** win lose
    //** ======================================
    [Space(10)]
    [Header("WIN LOSE")]
    [Space(5)]
    [SerializeField]
    KindaYourProblem_TrolleyExplotion trolleyExplotion;
    [SerializeField]
    Transform trolleyPositionReference;
    [SerializeField]
    GameObject[] inGameTrolleys;

    [Space(20)]
    [SerializeField]
    TrolleyVu_Controller controller;
    [SerializeField]
    TrolleyVu_MovementAnimation trolleyEngines;
    //**
    //** Feedbacks 
    //** ======================================
    [SerializeField]
    TrolleyVu_Feedbacks feedback;

    [SerializeField]
    int toBeRunOver = 180;
    private void Awake()
    {
        instance = this;
    }
    //**
    //**
    //** Counters
    //** ====================================
    public void AddRunOverCounter()
    {
        peopleRunnedOver++;
        // Shows the count against the target, e.g. "12/180".
        shower.text = string.Format("{0}/{1}", peopleRunnedOver, toBeRunOver);
    }
    //**
    //**
    //** Rail CLR
    //** ====================================
    public void SetRailAvailability(TrolleyVu_RailSelector rail,
        bool availability)
    {
        switch (rail)
        {
            case TrolleyVu_RailSelector.LeftRail:
                _railAAvailable = availability;
                break;
            case TrolleyVu_RailSelector.CenterRail:
                _railBAvailable = availability;
                break;
            case TrolleyVu_RailSelector.RightRail:
                _railCAvailable = availability;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// False if either the tail or front index is on an unavailable rail; indices outside 0 to 2
    /// match no check and pass.
    /// </summary>
    public bool GetRailAvailability(int tail, int front)
    {
        // check tail
        if(tail == 0 && !_railAAvailable)
        {
            return false;
        }
        if (tail == 1 && !_railBAvailable)
        {
            return false;
        }
        if (tail == 2 && !_railCAvailable)
        {
            return false;
        }
        // Check Front
        if (front == 0 && !_railAAvailable)
        {
            return false;
        }
        if (front == 1 && !_railBAvailable)
        {
            return false;
        }
        if (front == 2 && !_railCAvailable)
        {
            return false;
        }

        return true;
    }

    public void Set_LoseGame()
    {
        // Ignored while the trolley is airborne; a lost rail under a jumping trolley is caught by
        // the controller's landing check instead.
        if (controller.IsJumping())
        {
            return;
        }
        trolleyExplotion.transform.position = trolleyPositionReference.position;
        trolleyExplotion.transform.rotation = trolleyPositionReference.rotation;
        feedback.StopAllFeedback();
        foreach (GameObject t in inGameTrolleys)
        {
            t.SetActive(false);
        }
        trolleyExplotion.TriggerExplotion();
        // Invoke looks the method up by name, so the string must match LoseGame.
        Invoke("LoseGame", 2f); 
    }
    void LoseGame()
    {
        Sound_SoundPlayer.instance.Play("Lose");
        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
        // Counting the 2 s delay, the stage finishes about 5 s after the loss.
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(3f);
    }
    public void Set_WinGame()
    {
        InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(5f);
        // The achievement is given only if the count has reached toBeRunOver by the time of the
        // win.
        if(peopleRunnedOver >= toBeRunOver)
        {
            Steam_AchivementManager.instance.GiveAchievement("ACH_DEJABUS");
        }
    }
}
