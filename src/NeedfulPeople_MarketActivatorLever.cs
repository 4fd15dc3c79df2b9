/*
 * A one-use clickable lever. Hovering widens the outline on the renderer's second material and
 * plays a sound, and leaving sets the outline back to zero. The first click invokes the actions
 * and ends all hover feedback for good.
 */
using UnityEngine;
using UnityEngine.Events;

public class NeedfulPeople_MarketActivatorLever : MonoBehaviour
{
    [Header("ACTION TO TRIGGER")]
    [SerializeField] private UnityEvent actions;
    private bool wasUsed;

    [SerializeField] Renderer rendo;
    string linePropertyName = "_OutlineWidth";
    float lineSize = 0.35f;

    private void OnMouseEnter()
    {
        if(wasUsed) return;
        // The renderer needs at least two materials, because the outline value lives on index 1.
        rendo.materials[1].SetFloat(linePropertyName, lineSize);
        Sound_SoundPlayer.instance.Play("Stage_Hoover");
    }

    private void OnMouseExit()
    {
        if (wasUsed) return;
        rendo.materials[1].SetFloat(linePropertyName, 0);
    }

    private void OnMouseDown()
    {
        if (wasUsed) return;
        actions.Invoke();
        wasUsed = true;
        rendo.materials[1].SetFloat(linePropertyName, 0);
    }
}
