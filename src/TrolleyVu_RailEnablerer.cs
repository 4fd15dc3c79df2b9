/*
 * When a collider tagged Trolley enters this trigger, this component copies its three inspector
 * flags into the manager's availability for the left, center and right rails, and then disables
 * itself.
 */
using UnityEngine;

public class TrolleyVu_RailEnablerer : MonoBehaviour
{
    [SerializeField]
    public bool left_Rail;

    [Space(5)]
    [SerializeField]
    public bool center_Rail;

    [Space(5)]
    [SerializeField]
    public bool right_Rail;


    private void OnTriggerEnter(Collider col)
    {
        // A flag left false is still sent, so entering this trigger can close a rail as well as
        // open one.
        if (col.transform.tag == "Trolley")
        {
          TrolleyVu_Manager.instance.SetRailAvailability(TrolleyVu_Manager.TrolleyVu_RailSelector.LeftRail, left_Rail);
          TrolleyVu_Manager.instance.SetRailAvailability(TrolleyVu_Manager.TrolleyVu_RailSelector.CenterRail, center_Rail);
          TrolleyVu_Manager.instance.SetRailAvailability(TrolleyVu_Manager.TrolleyVu_RailSelector.RightRail, right_Rail);
          this.enabled = false;
        }
    }
}
