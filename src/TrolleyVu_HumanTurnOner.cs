/*
 * Shows the tied humans under it only while the trolley is inside its trigger: an object tagged
 * "Trolley" entering activates them all and leaving deactivates them.
 */
using UnityEngine;

public class TrolleyVu_HumanTurnOner : MonoBehaviour
{
    [SerializeField]
    Human_TiedHuman[] theHumans;
    void GetTheThings()
    {
        // GetComponentsInChildren without arguments skips inactive objects, so humans already
        // hidden are left out of the array.
        theHumans = GetComponentsInChildren<Human_TiedHuman>();
        foreach (Human_TiedHuman h in theHumans)
        {
            h.gameObject.SetActive(false);   
        }
    }

    [ContextMenu("ToggleOnOff")]
    void TurnOnOff()
    {
        foreach (Human_TiedHuman h in theHumans)
        {
            // Each human is flipped on its own, so a mixed on/off set stays mixed.
            h.gameObject.SetActive(!h.gameObject.activeSelf);
        }
    }
    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag != "Trolley")
        {
            return;
        }
        foreach (Human_TiedHuman h in theHumans)
        {
            h.gameObject.SetActive(true);
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.transform.tag != "Trolley")
        {
            return;
        }
        foreach (Human_TiedHuman h in theHumans)
        {
            h.gameObject.SetActive(false);
        }
    }
}
