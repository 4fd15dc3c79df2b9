/*
 * Breaks a barrier into flying pieces the first time a collider tagged "Trolley" enters its
 * trigger, and rebuilds it on a level reset. Start records each piece's local pose, OnTriggerEnter
 * swaps the whole cube for the pieces and pushes them away from crashOrigin, and ResetElement
 * restores those poses and hides the pieces again. The wasHit flag blocks a second break and makes
 * a reset of an unbroken barrier do nothing.
 */
using UnityEngine;

public class TPS_Barrier : MonoBehaviour, TPS_I_ObjectResets
{
    [Header("OG Barrier")]
    [SerializeField] private Collider trigger;
    [SerializeField] private Collider collision;
    [SerializeField] private GameObject fullCube;

    [Space(10)]
    [Header("Pieces")]
    [SerializeField] private Rigidbody[] pieces;
    private Vector3[] piecesPos;
    private Quaternion[] piecesRot;
    [SerializeField] private Transform crashOrigin;

    [Space(10)]
    [SerializeField] private ParticleSystem particleses;
    [SerializeField] private Sound_SoundPlayer sound;

    private bool wasHit;

    private void Start()
    {
        piecesPos = new Vector3[pieces.Length];
        piecesRot = new Quaternion[pieces.Length];

        for (int i = 0; i < pieces.Length; i++)
        {
            piecesRot[i] = pieces[i].transform.localRotation;
            piecesPos[i] = pieces[i].transform.localPosition;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (wasHit)
        {
            return;
        }

        if (col.transform.tag != "Trolley")
        {
            return;
        }

        wasHit = true;

        // Both colliders go off, so the broken barrier neither blocks nor triggers again until
        // reset.
        collision.enabled = false;
        trigger.enabled = false;
        fullCube.gameObject.SetActive(false);

        foreach (Rigidbody rb in pieces)
        {
            rb.gameObject.SetActive(true);
            // Pieces get force 250 from crashOrigin within radius 9, with upward modifier 1.1.
            rb.AddExplosionForce(250, crashOrigin.position, 9, 1.1f);
        }

        sound.Play("Box");
        sound.Play("Hit");
        particleses.Play();
    }

    void TPS_I_ObjectResets.ResetElement()
    {
        if (!wasHit)
        {
            return;
        }

        wasHit = false;

        for (int i = 0; i < pieces.Length; i++)
        {
            pieces[i].transform.localRotation = piecesRot[i];
            pieces[i].transform.localPosition = piecesPos[i];

            pieces[i].gameObject.SetActive(false);
        }

        collision.enabled = true;
        trigger.enabled = true;
        fullCube.gameObject.SetActive(true);
    }
}
