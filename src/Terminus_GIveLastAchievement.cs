/*
 * When an object tagged Trolley enters this trigger, grants the manager's solution achievement and
 * disables this component.
 */
using UnityEngine;

public class Terminus_GIveLastAchievement : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Trolley")) { return; }

        Steam_AchivementManager.instance.GiveAchievement(Steam_AchivementManager.instance.solution);
        this.enabled = false;
    }
}
