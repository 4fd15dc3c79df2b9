/*
 * A spawn slot: the soldier setup, a free flag and the path points spawned soldiers follow.
 */
using UnityEngine;

public class AG_Battle_Positions : MonoBehaviour
{
    public AG_Soldier.Setup setup;
    [Space(5)]
    public bool isAvalable;
    [Space(10)]
    public Transform[] positions;
}
