/*
 * Turns a drop's collision into a paint mark. It casts a ray from the sphere's center toward the
 * first contact point and has the canvas manager paint the hit's texture coordinate onto the
 * canvas named like the collided object. It tells a human that it got wet, then deactivates the
 * drop.
 */
using Es.InkPainter;
using UnityEngine;

public class Wet_Drop : MonoBehaviour
{
    [SerializeField]
    private LayerMask paintMask;

    [SerializeField]
    private SphereCollider sphereCollider;

  
    private void OnCollisionEnter(Collision col)
    {

        // A Particle-tagged hit returns before the deactivation, so the drop stays active.
        if (col.gameObject.tag == "Particle") 
        {
            return;
        }

        Vector3 origin = sphereCollider.bounds.center;
        Vector3 direction = (col.contacts[0].point - origin).normalized;

        RaycastHit hit;
        // The ray is 5 units long and masked by paintMask. If it misses, nothing is painted, but
        // the drop is still deactivated below.
        if (Physics.Raycast(new Ray(origin, direction), out hit, 5f, paintMask))
        {
            bool human = col.gameObject.tag == "Human";

            Wet_CanvasManager.instance.WetCharacter(col.gameObject.name, hit.textureCoord, human);

            if (human)
            {
                Wet_Human h = col.gameObject.GetComponentInParent<Wet_Human>();
                if (h != null) 
                { 
                    h.GotWet(); 
                }
            }
        }

        this.gameObject.SetActive(false);
    }
}
