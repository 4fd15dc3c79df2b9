/*
 * When the trolley enters this trigger outside GameFadeOut, finishes and saves the stage through
 * the level flow controller, either at once or after waitThis seconds. Only the first such entry
 * counts.
 */
using UnityEngine;

public class LevelSelect_ReturnToLevelSelectTrigger : MonoBehaviour
{
    [SerializeField] private bool waitThenLoad;
    [SerializeField] private float waitThis = 3f;
    private bool toLoadAlready;
    private bool toWaitAndLoad;

    private void Update()
    {
        if (!toWaitAndLoad) return;

        // waitThis is consumed in place, and clearing the flag after the single save stops further
        // calls.
        waitThis -= Time.deltaTime;

        if (waitThis > 0) return;

        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
        toWaitAndLoad = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley")
        {
            // The fade-out check comes before the latch, so entries during fade-out are ignored
            // without blocking a later one.
            if (InGameMasters_LevelFlowController.instance.state == InGameMasters_LevelFlowController.InGameStates.GameFadeOut) return;

            if (toLoadAlready) return;

            toLoadAlready = true;
            if (waitThenLoad)
            {
                toWaitAndLoad = true;
                return;
            }

            InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();
        }
    }
}
