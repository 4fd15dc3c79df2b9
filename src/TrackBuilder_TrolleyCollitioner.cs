/*
 * Turns a trolley from path following into a physics object. MakeTrolleyDerail turns off the
 * spline animation, the movement script and the mesh collider, swaps the loop sound for the derail
 * sound and shows the hit sound object. It then makes the rigid body dynamic and applies two
 * explosion pushes: the second is a quarter as strong, comes from extraSource, and lands a quarter
 * second later.
 */
using UnityEngine;
using UnityEngine.Splines;
using Unity.Mathematics;

public class TrackBuilder_TrolleyCollitioner : MonoBehaviour
{
    [Header("Deactivate")]
    [SerializeField] SplineAnimate splineAnimate;
    [SerializeField] Trolley_MovementAnimation trolleyMovement;
    [SerializeField] MeshCollider meshCol;

    [Space(20)]
    [Header("Collition")]
    [SerializeField] Sound_SoundPlayer player;
    [SerializeField] Rigidbody rb3d;
    [SerializeField] Transform derailSource;
    [SerializeField] Transform extraSource;
    [SerializeField] GameObject hitSound;
    [SerializeField] float forceOrce;
    public void MakeTrolleyDerail()
    {
        splineAnimate.enabled = false;
        trolleyMovement.enabled = false;
        meshCol.enabled = false;

        player.Stop("Loop");
        player.Play("Derail");

        hitSound.gameObject.SetActive(true);

        // A Rigidbody is added only when none was assigned, so ExtraDerail, which runs later,
        // finds one either way.
        if (rb3d == null)
        {
            rb3d =  gameObject.AddComponent<Rigidbody>();
        }
        rb3d.isKinematic = false;
        rb3d.useGravity = true;
        // VelocityChange makes the push ignore the body's mass, and the 0.2 upward modifier adds
        // some lift as the body is thrown away from derailSource within a radius of 5.
        rb3d.AddExplosionForce(forceOrce, derailSource.position, 5f, 0.2f, ForceMode.VelocityChange);
        Invoke("ExtraDerail", 0.25f);
    }

    void ExtraDerail()
    {
        rb3d.AddExplosionForce(forceOrce * 0.25f, extraSource.position, 5f, 0f, ForceMode.VelocityChange);
    }
}
