/*
 * Switches the trolley onto a branch rail once SetRailAsActive has been called and a collider
 * tagged Trolley has entered this trigger. Update then waits until the trolley is within 0.25
 * units of the branch spline's first knot. It hands this component to the level manager and clears
 * both flags, so one activation causes one switch. Hovering the child lever toggles an outline on
 * the rail mesh.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Splines;

public class KindaYourProblem_RailChanger : MonoBehaviour
{
    [SerializeField] public KindaYourProblem_LevelManager.RailToJumpToo railToJumpTo;
    [Space(10)]
    [SerializeField] public SplineContainer splineContainer;

    [HideInInspector] public Vector3 worldKnotPosition;
    private bool railLeverWasActivated, trolleyGotToTheRail;
    private Renderer rendo;

    private string linePropertyName = "_OutlineWidth";
    private float lineSize = 0.1f;

    private void Start()
    {
        // Knot positions are local to the spline container, so the first knot is converted to
        // world space for the distance check in Update.
        worldKnotPosition = splineContainer.transform.TransformPoint(splineContainer.Splines[0].Knots.ElementAt(0).Position);

        rendo = transform.Find("Rail").transform.Find("Mesh").GetComponent<Renderer>();

        TrainControl_TrainInteraction_Lever lever = GetComponentInChildren<TrainControl_TrainInteraction_Lever>();
        lever.onHover.AddListener(OnHover);
        lever.onExit.AddListener(OnExit);
    }

    private void Update()
    {
        if (!railLeverWasActivated) return;
        if (!trolleyGotToTheRail) return;

        if (Vector3.Distance(KindaYourProblem_LevelManager.instance.trolley.transform.position, worldKnotPosition) > 0.25f) return;

        KindaYourProblem_LevelManager.instance.ChangeTrolleyToTransitionRail(this);
        railLeverWasActivated = false;
        trolleyGotToTheRail = false;
    }

    void OnHover()
    {
        // Index 1 is the rail mesh's second material; its outline width is set to 0.1 on hover and
        // back to zero on exit.
        rendo.materials[1].SetFloat(linePropertyName, lineSize);
    }

    void OnExit()
    {
        rendo.materials[1].SetFloat(linePropertyName, 0.0f);
    }

    public void SetRailAsActive() { railLeverWasActivated = true; }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag != "Trolley") return;

        trolleyGotToTheRail = true;
    }
}
