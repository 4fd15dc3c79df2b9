/*
 * When an object tagged Trolley enters this trigger, sends the camera to judgePosition or back to
 * following the train, depending on the chosen type.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour
{
    private enum TriggerType
    {
        ToFixedPosition = 0,
        ToTrain = 1,
    }

    [SerializeField] private TriggerType type;
    [Space(20)]
    [SerializeField] private CameraFollow cameraFollow;
    [SerializeField] private Transform judgePosition;


    private void OnTriggerEnter(Collider other)
    {
        // Checks the tag exactly, so only colliders on objects tagged Trolley react.
        if(other.transform.tag == "Trolley")
        {
            if(type == TriggerType.ToFixedPosition)
            {
                cameraFollow.JumpToJudgePosition(judgePosition);
            }
            else
            {
                cameraFollow.JumpToFollowTrainAgain();
            }
        }
    }
}
