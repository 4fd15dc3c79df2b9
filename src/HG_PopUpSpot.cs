/*
 * Marks a pop-up slot as taken or free and gives its anchored position. While the slot is taken,
 * its button images stop being raycast targets, so HG_Input's raycaster ignores them.
 */
using UnityEngine;
using UnityEngine.UI;

public class HG_PopUpSpot : MonoBehaviour
{
    public bool ocupied;
    [SerializeField]
    private Image[] buttons;
    [SerializeField]
    private RectTransform spot;


    public void SetAsOccupied()
    {
        ocupied = true;
        if (buttons.Length == 0)
            return;

        foreach (Image b in buttons)
        {
            b.raycastTarget = false;
        }
    }

    public void SetAsAvailable()
    {
        ocupied = false;
        if (buttons.Length == 0)
            return;

        foreach (Image b in buttons)
        {
            b.raycastTarget = true;
        }
    }

    public Vector3 AnchoredPosition()
    {
        // The Vector2 anchored position widens to a Vector3 with z 0.
        return spot.anchoredPosition;
    }
}
