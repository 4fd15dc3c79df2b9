/*
 * Loads the disclaimer scene when the config file reports ready, otherwise the config scene.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class Boot_LoadStartScene : MonoBehaviour {
    [SerializeField] private string configScene;
    [SerializeField] private string disclamerScene;

	void Start() {
        SceneManager.LoadScene(GM_ConfigSystem.instance.configFile.fileReady ? disclamerScene : configScene);
    }
}
