/*
 * Keeps a counter that goes up for each good wetting and down for each bad one. CheckForAchivement
 * grants ACH_OMNI only on an exact match with peopleInStage; for example, 20 plus two net good
 * wettings gives 22.
 */
using UnityEngine;

public class Wet_Achievements : MonoBehaviour
{
    [SerializeField]
    private int peopleInStage = 22;

    [SerializeField]
    private int peopleTosave = 20;

    public void GotWet_AndThatsGood()
    {
        peopleTosave++;
    }

    public void GotWet_AndThatsBad()
    {
        peopleTosave--;
    }

    public void CheckForAchivement()
    {
        if (peopleTosave == peopleInStage) 
        {
            Steam_AchivementManager.instance.GiveAchievement("ACH_OMNI");
        }
    }
}
