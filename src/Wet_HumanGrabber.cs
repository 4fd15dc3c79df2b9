/*
 * Lets the mouse pick up and drag one person at a time during play. Nothing happens unless the
 * level flow is InGame and the stage is outside its quota and ended states. In Idle, a click casts
 * a ray for a Wet_Human whose Grab succeeds. In Moving, each held frame places that person at the
 * ground hit, raised to dragHeight and clamped to the bound box on X and Z. Letting go of the
 * mouse, pausing, or the person getting wet ends the grab.
 */
using UnityEngine;

public class Wet_HumanGrabber : MonoBehaviour,GM_Pauser_Actions
{
    private enum State
    {
        Idle,
        Moving
    }

    public static Wet_HumanGrabber instance;

    [SerializeField]
    private State state;

    [Space(10)]
    [SerializeField]
    private LayerMask humanMask;

    [SerializeField]
    private LayerMask groundMask;

    [Space(5)]
    [SerializeField]
    private BoxCollider boundBox;

    [Space(10)]
    [SerializeField]
    private float dragHeight = 0.5f;

    private Wet_Human grabbedHuman;

    private void Awake()
    {
        instance = this;
    }
    private void Update()
    {
        
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) { return; } 

        Wet_StageManager.StageStates stageState = Wet_StageManager.instance.state;

        // In these stage states a held person stays held but does not move.
        switch (stageState) 
        {
            case Wet_StageManager.StageStates.QuotaMoment:
            case Wet_StageManager.StageStates.QuotaSuccess:
            case Wet_StageManager.StageStates.StageEnded:
            
                return;
        
        }

        switch (state)
        {
            case State.Idle:
                // With a short-circuit, no ray is cast unless a click happened this frame.
                if (GM_ControlManager.instance.controls_MouseClick && GetHuman())
                {
                    state = State.Moving;
                }
                break;

            case State.Moving:
                if (!Move()) 
                {
                   ReleaseHuman();
                }
                break;
        }
    }

    /// <summary>
    /// GetComponent looks only on the hit collider's own object, not its parents.
    /// </summary>
    private bool GetHuman() 
    {
        Camera cam = Camera.main;

        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, humanMask))
        {
            Collider col = hit.collider;
            grabbedHuman = (col.gameObject.GetComponent<Wet_Human>());

            if (grabbedHuman != null) 
            {
               return grabbedHuman.Grab();
               
            }
        }

        return false;
    }

    private bool Move() 
    {
        // Returning false when the hold ends makes Update call ReleaseHuman.
        if (!GM_ControlManager.instance.controls_MouseClick_Hold) 
        {
            return false;
        }

        Camera cam = Camera.main;

        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        // When the ray misses the ground, the person stays where it was and dragging continues.
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, groundMask))
        {
            Vector3 newPos = hit.point;
            newPos.y = dragHeight;
          

            // For example, a hit at x = 7 with bounds from 2 to 5 puts the person at x = 5. Y is
            // not clamped.
            Bounds bounds = boundBox.bounds;
            newPos.x = Mathf.Clamp(newPos.x, bounds.min.x, bounds.max.x);
            newPos.z = Mathf.Clamp(newPos.z, bounds.min.z, bounds.max.z);
       
      
            grabbedHuman.transform.position = newPos;
        }

        return true;
    }

    /// <summary>
    /// Returns at once when nothing is held, so pausing can call it at any time. Otherwise it drops
    /// the person to y = 0 and lets Release restore the collider and idle pose.
    /// </summary>
    public void ReleaseHuman() 
    {
        if (grabbedHuman == null) 
        {
            return;
        }

        Vector3 pos = grabbedHuman.transform.position;
        pos.y = 0;
        grabbedHuman.transform.position = pos;
        grabbedHuman.Release();
        grabbedHuman = null;
       
        state = State.Idle;
    }

    /// <summary>
    /// Called from Wet_Human.GotWet. It clears the grab only when the given person is the one held,
    /// and sets y to 0.03 without calling Release.
    /// </summary>
    public void ReleaseIfSelf(Wet_Human human) 
    {
        if (grabbedHuman == null)//Nothing Grabbed
        {
            return;
        }

        if (grabbedHuman != human) //Not Self
        {
            return;
        }

        Vector3 pos = grabbedHuman.transform.position;
        pos.y = 0.03f;
        grabbedHuman.transform.position = pos;
        grabbedHuman = null;

        state = State.Idle;
    }
    void GM_Pauser_Actions.Game_Un_Pause()
    {
      
    }

    /// <summary>
    /// Pausing drops whatever is held.
    /// </summary>
    void GM_Pauser_Actions.Game_Paused()
    {
        ReleaseHuman();
    }

    /// <summary>
    /// Registers with the pauser so that Game_Paused is called.
    /// </summary>
    private void OnEnable()
    {
        GM_PauseR.instance.PauseActions_EnterList(this);
    }
}
