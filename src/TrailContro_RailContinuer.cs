/*
 * Chooses the rail the train continues on. ChangeLane sets a flag that nothing here clears.
 * ContinueTrainMovement then points the spline animator at rail B's second part if the flag is
 * set, or rail A's otherwise, and resumes the trolley.
 */
using UnityEngine;
using UnityEngine.Splines;

public class TrailContro_RailContinuer : MonoBehaviour
{
    [SerializeField] Trolley_MovementAnimation toContinueMovement;
    [SerializeField] SplineAnimate trainEngine;
    [Space(15)]
    [SerializeField] SplineContainer railA_PartB;
    [SerializeField] SplineContainer railB_PartB;

    bool changedLane;
    public void ChangeLane()
    {
        changedLane = true;
    }
    public void ContinueTrainMovement()
    {
        trainEngine.Container = changedLane ? railB_PartB : railA_PartB;

        toContinueMovement.ContinueMovementAfterStop();
    }
}
