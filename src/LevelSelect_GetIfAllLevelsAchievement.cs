/*
 * Asks the achievement manager, once at Start, to check the all-minigames achievement.
 */
using UnityEngine;

public class LevelSelect_GetIfAllLevelsAchievement : MonoBehaviour
{
    private void Start()
    {
        Steam_AchivementManager.instance.GetIf_AllMinigames();
    }
}
