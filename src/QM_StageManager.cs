/*
 * Singleton that runs the quiz stage: it sends lever choices to the quiz container and rail moves
 * to the position jumper, advances to the next question or ends the stage, and loads stage select
 * after a delay through Invoke. The teleported flag records that the trolley jumped this round so
 * CancelTeleport leaves it alone until ResetTeleport clears it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QM_StageManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one others reach.
    /// </summary>
    public static QM_StageManager instance;

    [SerializeField] private QM_QuizContainer quizContainer;
    [SerializeField] private QM_TrolleyPositionJumper positionJumper;

    [SerializeField] private Transform noJumpPoint;
    [SerializeField] private Transform trolley;

    private bool doTeleport = true;

    private bool awnserWasRight;
    private bool teleported;


    private void Awake()
    {
        instance = this;
    }

    public void PickAnAwnser(int choice)
    {
        // The jump only happens while the trolley is still before noJumpPoint along z.
        if (trolley.position.z < noJumpPoint.position.z)
        {
            positionJumper.ChangeRail_ToAwnserPosition();
            teleported = true;
        }

            
        // Called every time, so other levers are locked even when no jump happened; a right answer
        // moves the trolley to the second rail.
        if (quizContainer.IsRightAwnser(choice))
            positionJumper.ChangeRail_CorrectAwnser();

    }

    public void _ResetIncaseOfNoJump()
    {
        if (trolley.position.z < noJumpPoint.position.z)
            positionJumper.SoundEffectNoSkip();
    }

    public void FinishStage_BadEnding()
    {
        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();


        Sound_SoundPlayer.instance.Play("Lose");
        // Invoke finds the method by name, so renaming LoadStageSelect breaks this silently; the
        // delay lets the lose sound play.
        Invoke("LoadStageSelect", 3f);
    }

    public void ResetStage_GoodAwnser()
    {
        // IsLastQuiz also loads the next question, so it must run only once per right answer.
        if (quizContainer.IsLastQuiz())
        {
            InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();

            Invoke("LoadStageSelect", 1f);
        }
        else
            positionJumper.ChangeRail_ResetToStartPosition();

        
    }

    public void CancelTeleport()
    {
        // Ignored once the trolley has jumped this round.
        if (teleported)
            return;

        doTeleport = false;
        positionJumper.ResetTrolleySound();
    }

    public void ResetTeleport()
    {
        teleported = false;
        doTeleport = true;
    }

    public void ActivateBABYMODE()
    {
        // The question set is swapped first, then the trolley goes back to the start.
        quizContainer.Activate_PreSchoolMode();
        positionJumper.ChangeRail_ResetToStartPosition();
    }

    private void LoadStageSelect()
    {
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
    }


    private void PlayLoseSound()
    {
        Sound_SoundPlayer.instance.Play("Lose");
    }
}
