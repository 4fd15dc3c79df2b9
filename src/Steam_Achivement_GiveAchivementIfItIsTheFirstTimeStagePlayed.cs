/*
 * Awards a configured Steam achievement the first time a stage is played. It fires when something
 * tagged Trolley enters this trigger, or when GiveAchivementIf is called directly. It does nothing
 * without a level flow controller, while that controller is in GameFadeOut, or when GM_PlayerData
 * reports the stage was played before.
 */
using UnityEngine;

public class Steam_Achivement_GiveAchivementIfItIsTheFirstTimeStagePlayed : MonoBehaviour
{
    [SerializeField]
    private string achivement;

    public void GiveAchivementIf()
    {
        if (InGameMasters_LevelFlowController.instance == null)
        {
            return;
        }
        if (InGameMasters_LevelFlowController.instance.state == InGameMasters_LevelFlowController.InGameStates.GameFadeOut)
        {
            return;
        }
        if (GM_PlayerData.instance.GetIfPlayerPlayedThisStageBefore())
        {
            return;
        }
        Steam_AchivementManager.instance.GiveAchievement(achivement);
    }

    private void OnTriggerEnter(Collider other)
    {
        if(InGameMasters_LevelFlowController.instance != null && InGameMasters_LevelFlowController.instance.state == InGameMasters_LevelFlowController.InGameStates.GameFadeOut) { return; }
        if (other.transform.tag == "Trolley")
        {
            GiveAchivementIf();
        }
    }
}
