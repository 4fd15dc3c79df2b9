/*
 * Exposes _LoadScene so an event can load the serialized scene and enter the serialized game state
 * through the scene loader.
 */
using UnityEngine;

public class LevelSelect_ForSplash_LoadLevel : MonoBehaviour
{
    [SerializeField] private string sceneToLoad;
    [SerializeField] private GM_GameDirector.GameState stateAfterLoad;

    public void _LoadScene()
    {
        GM_SceneLoader.instance.LoadNewScene(sceneToLoad, stateAfterLoad);
    }
}
