/*
 * Turns the trolley's hit on this bed into a scatter of organs. The trigger swaps the whole bed
 * for exploding pieces, reveals the landing markers and launches every organ. Update then flies
 * each organ along a parabola to its own landing point. Landing points are shuffled at Start, and
 * marker i is placed on point i, the same point organ i flies to.
 */
using System.Linq;
using UnityEngine;

public class TTC_HumanDonor : MonoBehaviour
{
    [Header("------------------")]
    [Header("HospitalBed")]
    [Space(5)] [SerializeField] Transform crashOrigin;
    [SerializeField] Collider collision;
    [SerializeField] GameObject fullCube;
    [SerializeField] Rigidbody[] pieces;

    [Space(15)] [Header("------------------")]
    [Header("Markers")]
    [Space(5)] [SerializeField] Transform[] markers;

    [Space(15)] [Header("------------------")]
    [Header("Organs")]
    [Space(5)] [SerializeField] TTC_HumanOrgan[] organs;

    [SerializeField] Transform[] fallPositions;
    [SerializeField] AnimationCurve parabolaCurve;
    bool doParabola;
    float parabolaCounter;

    [Space(20)] [SerializeField] Sound_SoundPlayer sound;

    void Start()
    {
        // Ordering by fresh GUIDs shuffles the landing points into a random order on each run.
        fallPositions = fallPositions.OrderBy(x => System.Guid.NewGuid()).ToArray();

        // fallPositions needs at least as many entries as there are markers, and as many as there
        // are organs for Update.
        for (int i = 0; i < markers.Length; i++)
        {
            markers[i].position = fallPositions[i].position;
            markers[i].gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (!doParabola)
        { return; }

        parabolaCounter += Time.deltaTime;

        for (int i = 0; i < organs.Length; i++)
        {
            if (!organs[i].onGround)
            {
                // Time is clamped per organ, so each organ reaches its end point after its own
                // airTime and stays there.
                float paraTime = parabolaCounter;
                paraTime = Mathf.Clamp(paraTime, 0, organs[i].airTime);
                // The flight starts two units above the bed and, halfway through, peaks 20 units
                // above the straight line.
                organs[i].transform.position = Parabola(transform.position + Vector3.up * 2, fallPositions[i].position, 20, paraTime / organs[i].airTime);
                
                if((paraTime / organs[i].airTime) >= 1)
                {
                    // This repeats every frame until the organ reports onGround; a saved organ
                    // keeps returning early from it.
                    organs[i].ParabolaEnded();
                }
            }
        }
    }
    bool allOfThemDone()
    {
        for (int i = 0; i < organs.Length; i++)
        {
            if (!organs[i].onGround)
            {
                return false;
            }
        }
        return true;
    }

    Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
    {
        Vector3 position = Vector3.Lerp(start, end, t);
        // The offset is zero at t = 0 and t = 1 and equals height at t = 0.5; with height 20, t =
        // 0.25 adds 15.
        float parabola = -4 * height * (t - 0.5f) * (t - 0.5f) + height;
        position.y += parabola;
        return position;
    }
    private void OnTriggerEnter(Collider col)
    {
        if(col.transform.tag == "Trolley")
        {
            TTC_Manager.instance.TrolleyHitDonor();

            for (int i = 0; i < markers.Length; i++)
            {
                markers[i].gameObject.SetActive(true);
            }

            // Disabling the collider makes the impact happen only once.
            collision.enabled = false;
            doParabola = true;
            foreach (TTC_HumanOrgan organ in organs)
            {
                organ.gameObject.SetActive(true);
                organ.wasLaunched = true;
            }

            fullCube.gameObject.SetActive(false);
            foreach (Rigidbody piece in pieces)
            {
                piece.gameObject.SetActive(true);
                piece.AddExplosionForce(100, crashOrigin.position, 9, 1.1f);
            }

            CameraFollow.instance.DoShakeCamera();
            sound.Play("Box");
            sound.Play("Hit");
        }
    }
}
