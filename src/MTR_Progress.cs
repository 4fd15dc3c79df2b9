/*
 * Holds one flag that starts false and only becomes true through SetStageAsWon.
 */
using UnityEngine;

public class MTR_Progress : MonoBehaviour
{
    private bool stageWasWon= false;

    public void SetStageAsWon()
    {
        this.stageWasWon = true;
    }

    public bool WasStageWon()
    {
        return this.stageWasWon;
    }
    
}
