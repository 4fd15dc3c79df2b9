/*
 * Editor helper run from the component's context menu: GET stores every lever component that
 * FindObjectsOfType returns, then SET passes the chosen mesh to each stored lever. Run GET first,
 * because SET only works on the stored array.
 */
using UnityEngine;

public class Utilities_GetAllTypeAndDoSomething : MonoBehaviour
{

    [SerializeField] private TrainControl_TrainInteraction_Lever[] allLevers;
    [SerializeField] private Mesh lever;

    [ContextMenu("GET")]
    private void GET()
    {
        allLevers = FindObjectsOfType<TrainControl_TrainInteraction_Lever>();
    }

    [ContextMenu("SET")]
    private void SET()
    {
        foreach (var each in allLevers)
        {
            each.SetVipLever(lever);
        }
    }
}
