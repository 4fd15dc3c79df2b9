/*
 * Breaks the trolley apart. Awake hides every piece rigidbody and caches all AudioSources on this
 * object. TriggerExplotion, also callable from the inspector context menu, reactivates each piece
 * and pushes it away from boomOrigin, then plays every cached sound and the three particle
 * systems.
 */
using UnityEngine;

public class KindaYourProblem_TrolleyExplotion : MonoBehaviour
{
    [SerializeField] private Rigidbody[] pieces;
    [SerializeField] private Transform boomOrigin;
    [SerializeField] private Vector2 force;

    [Space(20)]
    [SerializeField] private ParticleSystem boom;
    [SerializeField] private ParticleSystem boomAccents, smoke;

    private AudioSource[] sounds;

    private void Awake()
    {
        foreach(Rigidbody rb in pieces)
        {
            rb.gameObject.SetActive(false);
        }
        sounds = GetComponents<AudioSource>();
    }

    /// <summary>
    /// Explosion EEEEEEEEEEEEEEEEEE
    /// </summary>
    [ContextMenu("EXPLODE")]
    public void TriggerExplotion()
    {
        foreach (Rigidbody rb in pieces)
        {
            rb.gameObject.SetActive(true);
            // Each piece gets its own random force between force.x and force.y; the radius of 12
            // and upward modifier of 1.2 are fixed.
            rb.AddExplosionForce(Random.Range(force.x, force.y), boomOrigin.position, 12.0f, 1.2f);
        }

        foreach (AudioSource soundo in sounds)
        {
            soundo.Play();
        }

        boomAccents.Play();
        boom.Play();
        smoke.Play();
    }
}
