/*
 * Loads sceneToLoad after waitFor seconds, with or without a transition, and sets the game state
 * to stateAfterLoad.
 */
using UnityEngine;

public class LevelSelect_WaitAndLoad : MonoBehaviour
{
    [SerializeField] private string sceneToLoad;
    [SerializeField] private bool noTransition = false;

    [SerializeField] private float waitFor = 3f;

    [SerializeField] private GM_GameDirector.GameState stateAfterLoad;

    // Start is called before the first frame update
    void Start()
    {
        // Invoke calls LoadTheStage by name, so renaming that method stops the load without a
        // compile error.
        Invoke("LoadTheStage", waitFor);
    }

    private void LoadTheStage()
    {
        if(noTransition == true)
        {
            GM_SceneLoader.instance.LoadSpecificSceneNoTransition(sceneToLoad, stateAfterLoad, 1f);
        }
        else
        {
            GM_SceneLoader.instance.LoadNewScene(sceneToLoad, stateAfterLoad);
        }
    }


}
