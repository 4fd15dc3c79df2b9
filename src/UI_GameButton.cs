/*
 * Runs the UnityEvent set in the inspector when pressed; subclasses can override OnPress.
 */
using UnityEngine;
using UnityEngine.Events;

public class UI_GameButton : MonoBehaviour
{
    [SerializeField] private UnityEvent itTriggers;

    public virtual void OnPress()
    {
        itTriggers.Invoke();
    }
}
