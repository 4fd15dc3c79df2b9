/*
 * Sits on a hit target and forwards hits and score queries to either a soldier or a baby, chosen
 * by the serialized type; only the reference matching that type is used.
 */
using UnityEngine;

public class AG_SoldierHitPoint : MonoBehaviour
{
    private enum SoldierType { Soldier, Baby }
    [SerializeField] private SoldierType type;

    [SerializeField] private AG_Soldier soldier;
    [SerializeField] private AG_Baby baby;
    /// <summary>
    /// Returns whether the hit counted; for a soldier that is false when it was already dead. The
    /// point is passed to Kill_Soldier as its direction.
    /// </summary>
    public bool HitSoldier(Vector3 point)
    {
        switch (type)
        {
            case SoldierType.Soldier:
                return soldier.Kill_Soldier(point);
            case SoldierType.Baby:
                return baby.StopBaby();
            default: return false;
        }
    }

    /// <summary>
    /// Fixed per-kind scores come from the mini-game manager, whereas GetSpeedScore returns the
    /// time-dependent score of the target itself.
    /// </summary>
    public int GetScore()
    {
        switch (type)
        {
            case SoldierType.Soldier:
                return AG_Manager.instance.soldierScore;
            case SoldierType.Baby:
                return AG_Manager.instance.babyScore;
            default: return 1;
        }
    }
    public int GetSpeedScore()
    {
        switch (type)
        {
            case SoldierType.Soldier:
                return soldier.GetSpeedScore();
            case SoldierType.Baby:
                return baby.GetSpeedScore();
            default: return 1;
        }
    }

    public bool IsBaby() { return type == SoldierType.Baby; }
}
