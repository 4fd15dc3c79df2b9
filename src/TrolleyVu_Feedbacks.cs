/*
 * Gathers the trolley's feedback behind small public calls. These cover a timed jump that lifts
 * the trolley along a curve, collider size and center per front/tail layout, spark particles, an
 * effect object, and named sounds. The jump is the only timed state: MakeTrolleyJump restarts the
 * counter, Update animates it, and JumpEnded lets the controller wait for landing.
 */
using UnityEngine;

public class TrolleyVu_Feedbacks : MonoBehaviour
{
    [Header("EFFECTs")]
    [Space(5)]
    [SerializeField]
    GameObject effect;

    [Space(10)]
    [Header("JUMP")]
    [Space(5)]
    [SerializeField]
    Transform trolley;
    [SerializeField]
    AnimationCurve jumpCurve;
    [SerializeField]
    float jumpDuration;
    [SerializeField]
    float jumpHeight;
    float counter;
    /// <summary>
    /// Rest position captured at Start; the jump offsets from it and returns to it.
    /// </summary>
    Vector3 ogPos;
    [Space(10)]
    [Header("Collider")]
    [Space(5)]
    [SerializeField]
    BoxCollider colliderer;
    [SerializeField]
    Vector3[] sizes_CLR;
    [SerializeField]
    Vector3[] centers_CLR;
    Vector3 colSizeOG;
    Vector3 colSizeBig;
    [Space(10)]
    [Header("PARTICLE")]
    [Space(5)]
    [SerializeField]
    Transform rotationReference;
    [SerializeField]
    ParticleSystem[] sparks;

    [Space(10)]
    [Header("SOUND")]
    [Space(5)]
    [SerializeField]
    Sound_SoundPlayer soundPlayer;

    bool jump;
    private void Start()
    {
        ogPos = trolley.transform.localPosition;
        colSizeOG = colliderer.size;
        colSizeBig = new Vector3(colSizeOG.x * 1.25f, colSizeOG.y, colSizeOG.z);
    }
    private void Update()
    {
        if (!jump)
        {
            return;
        }
        counter += Time.deltaTime;
        // counter / jumpDuration runs from 0 to 1 over the jump, e.g. duration 0.5 at 0.25 s
        // evaluates the curve at 0.5, scaled by jumpHeight upward.
        trolley.localPosition = ogPos + (Vector3.up * jumpHeight * jumpCurve.Evaluate(counter / jumpDuration));
        if (counter < jumpDuration)
        {
            return;
        }
        // Snaps back to the rest position so the final frame's curve value is not left applied.
        trolley.localPosition = ogPos;
        jump = false;
    }
    //**
    //** Public
    //** ======================================
    public void MakeTrolleyJump()
    {
        counter = 0;
        jump = true;
    }
    public bool JumpEnded()
    {
        // The counter keeps its value after landing, so this stays true until the next
        // MakeTrolleyJump.
        return counter >= jumpDuration;
    }
    public void LandSound()
    {
        soundPlayer.Play("Land");
    }
    public void StartSound()
    {
        soundPlayer.FadeIn("Loop", 0.2f);
    }
    public void StopSound()
    {
        soundPlayer.FadeOut("Loop", 0.2f);
    }
    public void DoSparks(bool doThem)
    {
        if (doThem)
        {
            // Expects at least two spark systems in the array.
            sparks[0].Play();
            sparks[1].Play();
            return;
        }
        sparks[0].Stop();
        sparks[1].Stop();
    }
    public void DoEffect(bool doEffect)
    {
        effect.gameObject.SetActive(doEffect);
    }
    public void DoDriftSound(bool doSound)
    {
        if (doSound)
        {
            soundPlayer.Play("Drift");
        }
        else
        {
            soundPlayer.Stop("Drift");
        }
    }
    public void SizeCollider(int currentTail, int currentRail)
    {
        // Layout index: 0 when aligned, 1 when the tail index is above the front, 2 when below;
        // e.g. tail 1, front 2 gives 2. Both arrays need three entries.
        int configIndex = currentTail > currentRail ? 1
            : (currentTail < currentRail ? 2 : 0);

        colliderer.size = sizes_CLR[configIndex];
        colliderer.center = centers_CLR[configIndex];
    }
    public void StopAllFeedback()
    {
        DoSparks(false);
        DoEffect(false);
        CameraFollow.instance.ZoomABit(false);
        CameraFollow.instance.DoConstantShake(false);
    }
    public void ParticleAligner()
    {
        // Called each Moving frame so the sparks follow the reference rotation.
        sparks[0].transform.rotation = rotationReference.rotation;
        sparks[1].transform.rotation = rotationReference.rotation;
    }
}
