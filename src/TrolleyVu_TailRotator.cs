/*
 * Eases one transform toward the forward direction of one of three reference transforms, picked by
 * comparing a tail index with a rail index. Each TailFollow call is a single step scaled by
 * Time.deltaTime, so the turn completes over repeated calls.
 */
using UnityEngine;
using UnityEngine.Splines;

public class TrolleyVu_TailRotator : MonoBehaviour
{
    [SerializeField]
    private Transform rotateThis;

    [SerializeField]
    private Transform parentRefernce;

    [Space(10)]
    [SerializeField]
    private float rotationSmooth;

    [SerializeField]
    private Transform[] tails;

    [SerializeField]
    private Transform[] cockedRotations;

    public void TailFollow(int currentTail,int currentRail)
    {
        // If the tail index is above the rail index the result is 0, if it is below the result is
        // 2, and if they are equal the result is 1. For example, tail 2 on rail 1 gives 0. The
        // result indexes cockedRotations, so that array needs three entries.
        int tailSus = currentTail > currentRail ? 0 : currentTail < currentRail ? 2 : 1;

        // The Slerp fraction is rotationSmooth times deltaTime. With 5 and 0.02 it is 0.1, so each
        // call covers a tenth of the remaining angle.
        rotateThis.rotation = Quaternion.Slerp(rotateThis.rotation, CookedRotation(tailSus), rotationSmooth * Time.deltaTime);
    }

    private Quaternion Target(int currentTail)
    {
        // Direction from tail to center, flattened on XZ
        Vector3 dir = (rotateThis.position - tails[currentTail].position).normalized;
        dir.y = 0f; // ignore vertical
        return Quaternion.LookRotation(dir);
    }

    private Quaternion ReferenceRotation()
    {
        return Quaternion.LookRotation(parentRefernce.transform.forward);
    }

    /// <summary>
    /// The rotation is rebuilt from the reference's forward vector with world up, so any roll on
    /// the reference is dropped.
    /// </summary>
    private Quaternion CookedRotation(int currentTail)
    {
        return Quaternion.LookRotation(cockedRotations[currentTail].transform.forward);
    }
}
