/*
 * Ends the shopping stage as won when the trolley enters this trigger with every check earned and
 * time left. The win fires once, but a failed entry can succeed on a later one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SC_WinDetector : MonoBehaviour
{
    [SerializeField] private Transform destiny;
    private bool activated = false;

    private void OnTriggerEnter(Collider col)
    {
        if (activated)
        { return; }

        if (col.transform.tag != "Trolley")
        { return; }

        if (SC_StageManager.instance.CheckForGroceries())
        {
            if (SC_StageManager.instance.CheckFor_TimeRemaining())
            {
                SC_StageManager.instance.SetWinTheGame(destiny);
                activated = true;
            }
        }
    }
}
