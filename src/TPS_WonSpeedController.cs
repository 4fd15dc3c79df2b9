/*
 * Drives the slowdown at the end of a stage. A trigger entered by an object tagged "Human" starts
 * it. After that, each frame the player's distance to the end point, as a fraction of the
 * start-to-end span, sets a slowdown factor on the global controller. When that fraction falls to
 * 0.025 or less, the stage end is triggered and the component disables itself.
 */
using UnityEngine;

public class TPS_WonSpeedController : MonoBehaviour
{
    bool endStarted;
    bool endEnded;
    [SerializeField]
    Transform[] startAndEnd;
    float distance;
    // Start is called before the first frame update
    void Start()
    {
        // The span is measured once at Start, so both transforms must be assigned and placed by
        // then.
        distance = Vector3.Distance(startAndEnd[0].transform.position, startAndEnd[1].transform.position);
    }

    // Update is called once per frame
    void Update()
    {
        if (!endStarted)
        {
            return;
        }
        if (endEnded)
        {
            return;
        }
        //--
        float distanceTraveled = TPS_GlobalController.instance.GetDistanceFromPlayer(startAndEnd[1].transform.position);
        float norm = distanceTraveled / distance;
        // Example: span 100 and player 50 away gives norm 0.5 and factor 0.85; at 65 or more away
        // the factor clamps to 1, and at the end point it is 0.35.
        float distanceSpeedFactor = Mathf.Clamp01(norm + 0.35f);
        TPS_GlobalController.instance.SetControlledSlowDown(distanceSpeedFactor);
        //--
        if (norm > 0.025f)
        {
            return;
        }
        TPS_GlobalController.instance.TriggerStageEnd();
        // Disabling stops Update, so TriggerStageEnd runs once.
        enabled = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (endStarted)
        {
            return;
        }
        if (col.transform.tag != "Human")
        {
            return;
        }
        endStarted = true;
    }
}
