/*
 * Handles one organ flung from the bed. It stays hidden and kinematic until launched, then turns
 * its collider on after a short delay. It ends either caught by an unsaved patient and reported to
 * the manager as a win, or splatted when its flight ends and reported as a loss.
 */
using UnityEngine;

public class TTC_HumanOrgan : MonoBehaviour
{
    [SerializeField] int organID;

    [Space(20)] [SerializeField] float unActiveTime = 0.1f;
    [SerializeField] public float airTime = 1f;
    [SerializeField] Vector2 airTimeTH = new Vector2(6.5f, 9);

    [SerializeField] ParticleSystem particles;

    [Space(10)]
    [SerializeField] Sound_SoundPlayer soundPlayer;

    [HideInInspector] public bool wasLaunched;
    [HideInInspector] public bool onGround;

    bool organWasSaved;

    Collider col;
    Rigidbody rb3d;
    MeshFilter filter;

    void Start()
    {
        col = GetComponent<Collider>();
        rb3d = GetComponent<Rigidbody>();
        filter = GetComponentInChildren<MeshFilter>();

        rb3d.isKinematic = true;
        rb3d.useGravity = false;

        gameObject.SetActive(false);

        // Randomized per organ, between 6.5 and 9 seconds with the default range; the bed reads it
        // to time the flight.
        airTime = Random.Range(airTimeTH.x, airTimeTH.y);
    }

    void Update()
    {
        if (!wasLaunched)
        { return; }

        // Once the delay runs out, the collider is enabled and wasLaunched cleared, so this runs
        // once per launch.
        unActiveTime -= Time.deltaTime;

        if (unActiveTime > 0)
        { return; }

        wasLaunched = false;
        col.enabled = true;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Human")
        {
            // Any Human-tagged collider hides the mesh, even one belonging to a saved patient.
            // Such an organ is not marked saved and still counts as lost when its flight ends.
            filter.gameObject.SetActive(false);

            TTC_PatientWaiting newPatient = col.GetComponent<TTC_PatientWaiting>();

            if (newPatient == null)
            { return; }

            if (newPatient.savedAlready)
            { return; }

            organWasSaved = true;
            // A saved organ reaches no other patient on the rest of its flight.
            this.col.enabled = false;
            newPatient.SavePatient();
            soundPlayer.Play("Plug");
            soundPlayer.Play("BloodDrop");
            TTC_Manager.instance.SetWinOrgan(organID);
            filter.gameObject.SetActive(false);
        }
    }

    public void ParabolaEnded()
    {
        // A caught organ's flight end does nothing, so it is never reported twice.
        if (organWasSaved)
        { return; }

        onGround = true;
        col.enabled = false;
        filter.gameObject.SetActive(false);

        particles.Play();
        soundPlayer.Play("Splat");
        TTC_Manager.instance.SetLoseOrgan(organID);
    }
}
