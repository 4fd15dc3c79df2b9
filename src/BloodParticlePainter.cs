/*
 * Paints a brush onto ink canvases where this object's particles land. Each collision event
 * becomes a short raycast, and the UV of that hit is passed straight to the canvas's UV painting.
 */
using System.Collections.Generic;
using UnityEngine;
using Es.InkPainter;

public class BloodParticlePainter : MonoBehaviour
{
    List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();

    [SerializeField]
    Brush brush;

    [SerializeField]
    LayerMask paintMask;

    [SerializeField]
    ParticleSystem psystem;

    private void OnParticleCollision(GameObject other)
    {
        List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();
        GetComponent<ParticleSystem>().GetCollisionEvents(other, collisionEvents);
        InkCanvas canvas = other.GetComponent<InkCanvas>();
        foreach (var ev in collisionEvents)
        {
            var meshCollider = ev.colliderComponent as MeshCollider;
            // RaycastHit.textureCoord is only filled for mesh colliders; only objects with a canvas
            // take paint.
            if (meshCollider != null && canvas != null)
            {
                var mesh = meshCollider.sharedMesh;
                const float rayLength = 5f;
                RaycastHit hit; //UV coordinate position could be obtained in this struct
                // The ray starts one fixed step back along the particle's velocity, so it begins
                // in front of the surface. For example, velocity (0,-10,0) with fixedDeltaTime
                // 0.02 starts it 0.2 units above the hit point, pointing down.
                var vPrev = ev.intersection - ev.velocity * Time.fixedDeltaTime;
                var vDir = (ev.intersection - vPrev).normalized;
                // Only layers in paintMask count, within 5 units; a miss paints nothing for that
                // event.
                if (Physics.Raycast
                (
                    new Ray(vPrev, vDir),
                    out hit,
                    rayLength,
                    paintMask)
                )
                {
                    canvas.PaintUVDirect(brush, hit.textureCoord);
                }
            }
        }
    }
}
