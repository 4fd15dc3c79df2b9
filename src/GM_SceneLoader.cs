using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loads the game's scenes behind a fade, sets the game state for the scene that loads, and holds
/// the list of stages (inspector data), whose order is the order of the stages in the save file.
/// Only the first instance survives and persists across scenes.
/// </summary>
public class GM_SceneLoader : MonoBehaviour
{
    public static GM_SceneLoader instance;

    [SerializeField] private StageLoadInfo[] stages;

    [Header("Transition")]
    [SerializeField] private Image fadeImage;
    [SerializeField] private float fadeTime = 0.5f;

    private string stageSelection = "000_StageSelection";
    private bool loading;
    private GM_GameDirector.GameState stateAfterLoad;
    private bool setStateAfterLoad;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (instance == this) SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    #region Loading
    public void LoadNewScene(string scene, GM_GameDirector.GameState state)
    {
        if (loading) return;
        StartCoroutine(Load(scene, state, 0f, true));
    }
    public void LoadSpecificScene(string scene, GM_GameDirector.GameState state)
    {
        LoadNewScene(scene, state);
    }
    public void LoadSpecificSceneNoTransition(string scene, GM_GameDirector.GameState state, float delay)
    {
        if (loading) return;
        StartCoroutine(Load(scene, state, delay, false));
    }
    /// <summary>
    /// Loads at once and leaves the game state as it is.
    /// </summary>
    public void LoadSceneRaw(string scene)
    {
        SceneManager.LoadScene(scene);
    }
    public void GoToStageSelection()
    {
        LoadNewScene(stageSelection, GM_GameDirector.GameState.StageSelect);
    }
    /// <summary>
    /// Starts the game over from its first scene; the managers that persist stay as they are.
    /// </summary>
    public void GoToReset()
    {
        SceneManager.LoadScene(0);
    }
    public void QuitGame()
    {
        Application.Quit();
    }

    private IEnumerator Load(string scene, GM_GameDirector.GameState state, float delay, bool fade)
    {
        loading = true;
        GM_GameDirector.instance.ChangeGameState(GM_GameDirector.GameState.Loading);
        if (delay > 0f) yield return new WaitForSecondsRealtime(delay);
        if (fade) yield return Fade(1f);

        stateAfterLoad = state;
        setStateAfterLoad = true;
        if (state == GM_GameDirector.GameState.Stage)
        {
            GM_PlayerData.instance.SetStageBeingPlayed(System.Array.FindIndex(stages, s => s.stageName == scene));
        }
        GM_PauseR.instance.ResetPause();
        SceneManager.LoadScene(scene);
        yield return null;

        loading = false;
        if (fade) yield return Fade(0f);
    }

    /// <summary>
    /// The state is set before any Start of the new scene runs.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (!setStateAfterLoad) return;
        setStateAfterLoad = false;
        GM_GameDirector.instance.ChangeGameState(stateAfterLoad);
    }

    private IEnumerator Fade(float target)
    {
        if (fadeImage == null) yield break;
        Color c = fadeImage.color;
        while (c.a != target)
        {
            c.a = Mathf.MoveTowards(c.a, target, Time.unscaledDeltaTime / fadeTime);
            fadeImage.color = c;
            yield return null;
        }
    }
    #endregion

    #region Stages
    public int GetAmountOfStages()
    {
        return stages.Length;
    }
    public string[] GetAllStagesNames()
    {
        string[] names = new string[stages.Length];
        for (int i = 0; i < stages.Length; i++) names[i] = stages[i].stageName;
        return names;
    }
    public StageLoadInfo GetStageInfo(int stage)
    {
        return stages[stage];
    }
    #endregion
}
