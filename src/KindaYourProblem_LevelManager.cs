/*
 * Controls a trolley level on three main rails. Rail changers move the trolley onto a transition
 * spline at a faster speed. When that spline ends, the trolley moves to the nearest point on the
 * chosen main rail. The class also ramps trolley speed between a normal and a fast value, counts
 * down peopleThatYouCanKill, and ends the level badly when that count hits 0 or when the trolley
 * collides. alreadyDesided lets only the first of those two endings act.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;
using TMPro;

public class KindaYourProblem_LevelManager : MonoBehaviour
{
    public static KindaYourProblem_LevelManager instance;

    public enum RailToJumpToo { Left, Center, Right }

    public Trolley_MovementAnimation trolley;

    [SerializeField]
    private KindaYourProblem_TrolleyExplotion trolleyExplotion;

    [SerializeField]
    private Vector2 speeds;

    private float normalSpeed, fastSpeed;

    private float increaseSpeedTarget, increaseSpeedOrigin;
    private float increaseProgress, increaseSpeedMultiplier = 0.35f;
    private bool doIncreaseSpeed;

    [Space(20), SerializeField]
    private SplineContainer[] rails_LeftCenterRight;
    private KindaYourProblem_RailChanger transitionRail;

    [Space(20), SerializeField]
    private TextMeshProUGUI counter;
    private int peopleThatYouCanKill = 5;
    [SerializeField]
    private GameObject[] levelEnders;

    private bool alreadyDesided;
    


    private void Awake()
    {
        instance = this;

    }


    void Start()
    {
        trolleyExplotion.gameObject.SetActive(false);

        trolley.SetActionToTriggerOnStop(TrainGotToTheEnd);


        // speeds holds the main-rail and transition-rail speeds. With a trolley speed of 10 they
        // become 10 and 12.5, and fastSpeed is 15.
        speeds.x = trolley.Speed;
        speeds.y = speeds.x * 1.25f;

        normalSpeed = trolley.Speed;
        fastSpeed = normalSpeed * 1.5f;
        counter.text = "x " + peopleThatYouCanKill.ToString();
    }



    void Update()
    {
        if (!doIncreaseSpeed)
            return;

        // The ramp lasts 1 / 0.35 ≈ 2.9 seconds, and while it runs it sets trolley.Speed every
        // frame.
        increaseProgress += Time.deltaTime * increaseSpeedMultiplier;
        increaseProgress = Mathf.Clamp01(increaseProgress);
        trolley.Speed = Mathf.Lerp(increaseSpeedOrigin, increaseSpeedTarget, increaseProgress);

        doIncreaseSpeed = increaseProgress == 1f ? false : true;
    }




    public void ChangeTrolleyToTransitionRail(KindaYourProblem_RailChanger transitionRail)
    {
        this.transitionRail = transitionRail;
        trolley.SetNewTrackAdjustDuration(transitionRail.splineContainer);
        trolley.Speed = speeds.y;


    }


    public void TrainGotToTheEnd()
    {
        // Runs on every stop of the trolley but acts only after a transition rail was set. It
        // clears that rail afterwards, so a later stop does nothing.
        if (transitionRail == null) return;

        // Left (value 0) picks rail 0, Right picks rail 2, and anything else picks the center rail
        // 1.
        SplineContainer roll = transitionRail.railToJumpTo == 0 ? rails_LeftCenterRight[0] :
            transitionRail.railToJumpTo == RailToJumpToo.Right ? rails_LeftCenterRight[2] : rails_LeftCenterRight[1];

        SwitchSpline(roll);
        trolley.Speed = speeds.x;

        transitionRail = null;
    }



    public void ChangeTrolleySpeed(bool speedUp)
    {
        increaseProgress = 0f;
        increaseSpeedOrigin = trolley.Speed;
        increaseSpeedTarget = speedUp ? fastSpeed : normalSpeed;

        // Also updates the rail speeds so later rail changes keep the new pace: fast gives 15 and
        // 18.75 from a base of 10.
        speeds.x = speedUp ? fastSpeed : normalSpeed;
        speeds.y = speeds.x * 1.25f;
        doIncreaseSpeed = true;

    }



    public void TrolleyCollided()
    {
        if (alreadyDesided)
            return;

        alreadyDesided = true;
        
        trolleyExplotion.gameObject.SetActive(true);
        trolleyExplotion.transform.position = trolley.transform.position;

        trolleyExplotion.TriggerExplotion();

        trolley.gameObject.SetActive(false);
        foreach (GameObject ender in levelEnders)
        {
            ender.SetActive(false);
        }

        // Invoke finds PlayLoseSound by its name, so renaming that method silently stops the
        // sound.
        Invoke("PlayLoseSound", 3f);
        EndLevelBad();
    }



    public void ReducePeopleCounter()
    {
        peopleThatYouCanKill--;
        // The count stays at 0 or above, so calls after it reaches zero only set the label to "x
        // 0" again.
        peopleThatYouCanKill = peopleThatYouCanKill < 0 ? 0 : peopleThatYouCanKill;

        counter.text = "x " + peopleThatYouCanKill.ToString();

        if (peopleThatYouCanKill > 0)
            return;

        if (alreadyDesided)
            return;
        alreadyDesided = true;

        foreach (GameObject ender in levelEnders)
        {
            ender.SetActive(false);
        }

        Invoke("PlayLoseSound", 1f);
        EndLevelBad();
    }



    private void EndLevelBad()
    {
        InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(5f);
    }


    private void PlayLoseSound()
    {
        Sound_SoundPlayer.instance.Play("Lose");
    }



    void SwitchSpline(SplineContainer newContainer)
    {
        Vector3 trolleyPosition = trolley.transform.position;
        float trainSpeed = trolley.GetLenght();
        float duration = trolley.GetDuration();

        // Find matching time on new spline
        float closestT = 0f;
        float closestDist = float.PositiveInfinity;

        // Samples the new spline for the point nearest the trolley. For example, deltaTime 0.02
        // and duration 10 give a step of 0.0001, which is about 10,000 samples.
        for (float t = 0; t <= 1f; t += Time.deltaTime / duration * 0.05f)
        {
            Vector3 pos = newContainer.EvaluatePosition(t);
            float dist = Vector3.Distance(trolleyPosition, (Vector3)pos);
            if (dist < closestDist)
            {
                closestDist = dist;
                closestT = t;
            }
        }

        trolley.SetNewTrackAdjustDuration(newContainer, closestT);

    }


}
