/*
 * Resets the trolley scene for another round each time _SpawnNewHuman is called. A copy of
 * humanTemplate is placed extraPosition from the last one and becomes the new last, so copies form
 * a chain; then the lever is re-enabled, the camera jumps back to resetCamPosition, and the
 * trolley returns to originalTrack at elapsedTime_Reset.
 */
using UnityEngine;
using UnityEngine.Splines;

public class VipRecursion_Manager : MonoBehaviour
{
    [SerializeField] private GameObject humanTemplate;
    [SerializeField] private Transform lastHuman;
    [SerializeField] private Vector3 extraPosition;
    [SpaceAttribute(20f)]
    [SerializeField] private TrainControl_TrainInteraction_Lever lever;

    [SerializeField] private SplineContainer originalTrack;
    [SpaceAttribute(20f)]

    //--- Back to tracker--
    [SerializeField] private Transform resetCamPosition;
    [SerializeField] private Trolley_MovementAnimation trolley;

    private float elapsedTime_Reset;
    private float elapsedTime_JumpAhead = 10.45f;

    //---------------------------

    public void _SpawnNewHuman()
    {
        GameObject human = Instantiate(humanTemplate, lastHuman.position + extraPosition, lastHuman.rotation);
        lastHuman = human.transform;

        lever.MakeLeverUsableAgain();
        CameraFollow.instance.JumpStraightToPositionWithNoMovement(resetCamPosition);
        trolley.SetNewTrack(originalTrack);
        trolley.FeedTrolleyElapsedTime(elapsedTime_Reset);
    }

    public void _MakeTrolleyJumpAhead()
    {
        // JumpAhead runs 0.2 s later and is invoked by name, so renaming it stops the jump without
        // a compile error.
        Invoke("JumpAhead", 0.2f);
    }

    private void JumpAhead()
    {
        trolley.FeedTrolleyElapsedTime(elapsedTime_JumpAhead);
    }
}
