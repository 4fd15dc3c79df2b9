/*
 * Holds one scripted step's kind and the scene objects it may act on; each method forwards to one
 * of them, so only the object a given step uses needs assigning.
 */
using UnityEngine;
using UnityEngine.Splines;

public class AG_Action : MonoBehaviour
{
    public AG_Manager.AG_ActionToDo action;

    [Space(20)]
    public SplineContainer walkPath;
    public AG_Door door;
    public AG_Battle battle;
    public AG_Baby baby;

    #region METHODS

    public SplineContainer walk_GetPath()
    {
        return walkPath;
    }
    public void Door_Open()
    {
        door.OpenDoor();
    }
    public void StartBattle()
    {
        battle.StartBattle();
    }
    public void StartBossBattle()
    {
        baby.StartBaby();
    }


    #endregion
}
