/*
 * When the trolley first enters this trigger, finishes the stage, saves and loads sceneToLoad
 * through the level flow controller. This happens either at once or after a countdown of waitThis
 * seconds.
 */
using UnityEngine;

public class LevelSelect_LoadSpecificScene : MonoBehaviour
{
    [SerializeField] private string sceneToLoad;
    [Space(20)]
    [SerializeField] private bool waitThenLoad;
    [SerializeField] private float waitThis = 3f;
    private bool toLoadAlready;
    private bool toWaitAndLoad;

    private void Update()
    {
        if (!toWaitAndLoad) return;

        // waitThis is counted down in place, so the delay runs only once per object.
        waitThis -= Time.deltaTime;

        if (waitThis > 0) return;

        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAndLoadSpecificStage(sceneToLoad);
        // Clearing the flag stops Update from calling the load again on later frames.
        toWaitAndLoad = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Trolley" && !toLoadAlready)
        {
            toLoadAlready = true;
            if (waitThenLoad)
            {
                toWaitAndLoad = true;
                return;
            }

            InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAndLoadSpecificStage(sceneToLoad);
        }
    }
}
