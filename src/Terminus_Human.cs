/*
 * Makes a character's Turn animator parameter follow the horizontal angle between its facing and
 * the trolley, smoothed each frame. Start plays the Turn animation from one of four random offsets
 * so that characters move out of step.
 */
using UnityEngine;

public class Terminus_Human : MonoBehaviour
{
    [SerializeField] private Animator anim;
    private Transform target;

    [SerializeField] private float smooth = .5f;

    private string turnName = "Turn";
    /// <summary>
    /// Normalized start times for the Turn state; Random.Range with int bounds excludes the upper
    /// bound, so each of the four can be picked.
    /// </summary>
    private float[] nts = {0f,0.25f,0.5f,0.75f };

    private float currentVelocity;

    void Start()
    {
        anim.Play(turnName, 0, nts[Random.Range(0,nts.Length)]);
    }

    // Update is called once per frame
    void Update()
    {
        anim.SetFloat(turnName, Mathf.SmoothDamp(anim.GetFloat(turnName), GetTurn(),ref currentVelocity , smooth));
    }

    private float GetTurn()
    {
        Vector3 forward = transform.forward;
        forward.y = 0f;
        forward.Normalize();

        Vector3 toNormal = Terminus_Manager.instance.TrolleyPosition() - transform.position;
        toNormal.y = 0f;
        toNormal.Normalize();

        // Both vectors are flattened onto the ground plane, so the result is a yaw in degrees
        // between -180 and 180, positive when the trolley lies to the right.
        return Vector3.SignedAngle(forward, toNormal, Vector3.up);
    }
}
