/*
 * Decides a bystander's reaction the first time the trolley enters its trigger. If
 * _SetAsPlayerDidSomthing was never called, it plays the relief animation. Otherwise a coin flip
 * either plays the action animation, turns the lever and moves the train onto railB at the nearest
 * matching point, or plays the inaction animation.
 */
using UnityEngine;
using UnityEngine.Splines;

public class NotMyProblem_Human : MonoBehaviour
{
    [SerializeField] private SplineAnimate trainEngine;
    [Space(20)]
    [SerializeField] private SplineContainer railA;
    [SerializeField] private SplineContainer railB;

    [Space(20)]
    [SerializeField] private Animator anim;

    [SerializeField] private Transform[] posAB;
    [SerializeField] private Transform lever;

    //String name

    private string reliefAnim = "Relief";
    private string actionAnim = "Action";
    private string inactionAnim = "Inaction";

    [SerializeField] private float leverSpeed = 1.5f;
    private float lerp;

    private bool moveLever;
    private bool playedDidSomething;
    private bool eventsTriggered;

    public void _SetAsPlayerDidSomthing()
    {
        playedDidSomething = true;
    }

    #region RAILWAY

    private void ChangeRail()
    {
        Vector3 currentWorldPosition = trainEngine.transform.position;
        // The time is found before the container is swapped, while the transform still shows the
        // train's spot on the old rail.
        float equivalentElapsedTime = GetEquivalentElapsedTimeOnRailB(currentWorldPosition);

        trainEngine.Container = railB;

        trainEngine.ElapsedTime = equivalentElapsedTime;
    }

    /// <summary>
    /// Samples railB in steps of the current frame's deltaTime and returns the elapsed time whose
    /// point lies nearest to the target. For example, a 10 s Duration with 0.02 s steps gives about
    /// 500 samples, and t / Duration turns each step into the 0 to 1 position that EvaluatePosition
    /// takes.
    /// </summary>
    private float GetEquivalentElapsedTimeOnRailB(Vector3 targetWorldPosition)
    {
        float bestTime = 0f;
        float closestDistance = float.PositiveInfinity;

        for (float t = 0f; t <= trainEngine.Duration; t += Time.deltaTime)
        {
            Vector3 positionOnRailB = railB.EvaluatePosition(t / trainEngine.Duration);
            float distance = Vector3.Distance(targetWorldPosition, positionOnRailB);

            if (distance < closestDistance)
            {
                closestDistance = distance;
                bestTime = t;
            }
        }

        return bestTime;
    }

    #endregion

    private void Update()
    {
        MoveLever();
    }

    #region LEVER

    private void MoveLever()
    {
        if(!moveLever) return;

        // Quaternion.Lerp clamps lerp to 1, so with leverSpeed 1.5 the lever reaches posAB[1]
        // after about 0.67 s and stays there.
        lerp += (Time.deltaTime * leverSpeed);
        lever.rotation = Quaternion.Lerp(posAB[0].rotation, posAB[1].rotation, lerp);
    }

    #endregion

    #region ANIMATION DESITION
    private void MakeHumanSelectWhatToDo()
    {
        if (!playedDidSomething)
        {
            anim.CrossFade(reliefAnim, 0.2f);
            return;
        }

        //Generated chance
        if (Random.Range(0, 2) == 1)
        {
            moveLever = true;
            ChangeRail();
            anim.CrossFade(actionAnim, 0.2f);
            return;
        }

        anim.CrossFade(inactionAnim, 0.2f);
    }
    #endregion

    private void OnTriggerEnter(Collider trigger)
    {
        if (trigger.transform.tag == "Trolley")
        {
            if (eventsTriggered) return;
            eventsTriggered = true;

            MakeHumanSelectWhatToDo();
            
        }
    }
}
