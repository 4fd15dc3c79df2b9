/*
 * Awards stage points the first time an object tagged Trolley enters this trigger. The scoring
 * call is the inaction or action one, chosen by type.
 */
using UnityEngine;

public class LevelSelect_GiveScoreForStage : MonoBehaviour
{
    private enum ScoreType
    {
        InactionStage, ActionStage
    }
    [SerializeField] private ScoreType type;
    private bool pointGivenAlready;

    private void OnTriggerEnter(Collider col)
    {
        if(col.transform.tag == "Trolley" && !pointGivenAlready)
        {
            // The latch is set before the fade-out check, so a trolley arriving while the game
            // fades out uses up the single award without scoring.
            pointGivenAlready = true;

            if(InGameMasters_LevelFlowController.instance.state == InGameMasters_LevelFlowController.InGameStates.GameFadeOut)
            {
                return;
            }

            if (type == ScoreType.InactionStage)
            {
                InGameMasters_LevelFlowController.instance.GivePlayerPoints();
            }
            if (type == ScoreType.ActionStage)
            {
                InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
            }
        }
    }
}
