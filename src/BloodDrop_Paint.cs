/*
 * Turns a blood drop into a paint mark. On a collision with anything not tagged Particle, it
 * raycasts from its sphere's centre toward the contact point, paints at the texture coordinate of
 * any paint-layer hit within 5 units, then deactivates itself.
 */
using UnityEngine;

public class BloodDrop_Paint : MonoBehaviour
{
    [SerializeField] LayerMask paintMask;

    [SerializeField] SphereCollider sphereCollider;

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Particle")
        {
            return;
        }

        Vector3 forward = col.contacts[0].point - sphereCollider.bounds.center;
        forward.Normalize();

        RaycastHit hit;
        if (Physics.Raycast(new Ray(sphereCollider.bounds.center, forward), out hit, 5, paintMask))
        {
            InGameMasters_VisualEffects.instance.PaintInkCanvas(col.gameObject.name, hit.textureCoord);
        }
        gameObject.SetActive(false);
    }
}
