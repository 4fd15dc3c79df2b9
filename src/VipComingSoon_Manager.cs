/*
 * Each call decrements count and, while it is still at least 1, resets the trolley's elapsed time
 * to zero and recentres the camera; starting at 30, the first 29 calls reset.
 */
using UnityEngine;

public class VipComingSoon_Manager : MonoBehaviour
{
    [SerializeField] private Trolley_MovementAnimation trolley;

    //---------------------------
    private int count = 30;


    public void _ReturnTrolleyToPosition()
    {
        count -= 1;
        if(count < 1) { return; }  
        trolley.SetElapsedTime(0f);
        CameraFollow.instance.JumpToFollowTrainAgain();
    }
}
