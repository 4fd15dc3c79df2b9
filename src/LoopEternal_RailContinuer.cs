/*
 * Restarts a stopped train on railB: the SplineAnimate is pointed at the new container, the
 * movement animation resumes, and the animation is set to loop.
 */
using UnityEngine;
using UnityEngine.Splines;

public class LoopEternal_RailContinuer : MonoBehaviour
{
    [SerializeField] private Trolley_MovementAnimation toContinueMovement;
    [SerializeField] private SplineAnimate trainEngine;

    [SerializeField] private SplineContainer railB;

    public void ContinueTrainMovement()
    {
        trainEngine.Container = railB;
        toContinueMovement.ContinueMovementAfterStop();
        trainEngine.Loop = SplineAnimate.LoopMode.Loop;
    }
}
