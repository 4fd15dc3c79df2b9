/*
 * Optionally calls the player data's JustGiveThePittyProgress a tenth of a second after Start, and
 * exposes _UNLOCKNEXT to run the stage-progress check on demand.
 */
using UnityEngine;

public class LevelSelect_AutoBaby : MonoBehaviour
{
    [SerializeField] private bool doitAtStart;

    private void Start()
    {
        if (doitAtStart)
        {
            Invoke(nameof(DoIT), 0.1f);
        }
    }

    public void _UNLOCKNEXT()
    {
        GM_PlayerData.instance.CheckStagesProgress();
    }

    private void DoIT()
    {
        Debug.Log("A");
        GM_PlayerData.instance.JustGiveThePittyProgress();
    }
}
