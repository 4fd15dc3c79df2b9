/*
 * When the scene starts, asks the achievement manager to run two achievement checks, once each.
 */
using UnityEngine;

public class Terminus_AchievementChecker : MonoBehaviour
{
    private void Start()
    {
        Steam_AchivementManager.instance.GetIf_AllMinigames();
        Steam_AchivementManager.instance.GetIf_TrueAchivement();
    }
}
