using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Lets an animation event or another system run inspector-wired events by name.
/// </summary>
public class AnimationTrigger_EventBridge : MonoBehaviour
{
    [SerializeField] private AnimationTriggers_Triggers[] triggers;

    //Can be called from other systems...
    public void Method(string methodName)
    {
        // The first entry with a matching name wins, so duplicate names after it are never called.
        AnimationTriggers_Triggers triggre = System.Array.Find(triggers, trigger => trigger.methodName == methodName);
        // An unknown name is ignored without error.
        if (triggre == null)
            return;

        triggre.method.Invoke();
    }


    /*
     * Events can be added to the method in the inspector dude....
     */
}

[System.Serializable]
public class AnimationTriggers_Triggers
{
    public string methodName;
    public UnityEvent method;
}
