/*
 * Shows this arrow only while stage 0 has neither its inaction nor its action flag unlocked.
 */
using UnityEngine;

public class LevelSelect_TutorialArrow : MonoBehaviour
{
    private void Start()
    {
        this.gameObject.SetActive(GM_PlayerData.instance.savedData.stageData[0].inactionUnlocked == false && GM_PlayerData.instance.savedData.stageData[0].actionUnlocked == false);
    }
}
