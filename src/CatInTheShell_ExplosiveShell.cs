/*
 * Hides its debris pieces at start; Explode shows them and pushes them outward from crashOrigin.
 */
using UnityEngine;


public class CatInTheShell_ExplosiveShell : MonoBehaviour
{
    [SerializeField] private Transform crashOrigin;
    [SerializeField] private Rigidbody[] pieces;
    private void Start()
    {
        foreach (var currentPiece in pieces) currentPiece.gameObject.SetActive(false);
    }

    public void Explode()
    {
        foreach (var currentPiece in pieces)
        {
            currentPiece.gameObject.SetActive(true);
            // Force 100 within a radius of 9 and an upward modifier of 1.1, applied to every piece
            // at once.
            currentPiece.AddExplosionForce(100, crashOrigin.position, 9, 1.1f);
        }
    }
}
