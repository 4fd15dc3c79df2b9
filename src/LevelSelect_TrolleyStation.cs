/*
 * Represents one stage's station on the level-select map. On Start, unless it is a terminus, it
 * hides itself when the stage at sceneIndex is locked, grows in when the stage was just unlocked
 * and not yet played, and shows a flag whose texture reflects which of the stage's two unlock
 * flags are set. Hovering outlines the station and shows the stage name on the billboard;
 * clicking, when the game and LevelSelect_Manager are waiting for input, sends the rail, the
 * trolley stop position and the stage name to the manager. MakeChange sets sceneIndex and renames
 * the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Splines;

public class LevelSelect_TrolleyStation : MonoBehaviour
{
    /// <summary>
    /// Index into GM_PlayerData's stage records and GM_SceneLoader's stage name list.
    /// </summary>
    [HideInInspector] public int sceneIndex;

    [SerializeField]
    private Transform positionForTrolley;

    [SerializeField] private SplineContainer rail;
    [SerializeField] private GameObject meshRail;

    [SerializeField] private Renderer rendo;

    [Space(10)]
    [SerializeField] private Texture[] flag_Half_Full;
    [SerializeField] private Renderer flagRendo;
    [SerializeField] private GameObject flagGO;
    [SerializeField] private Animator flagAnim;

    [SpaceAttribute(10f)]
    [SpaceAttribute(10f)]
    [SerializeField] private AnimationCurve scaleCurve;

    [Space(30)]

    [SerializeField] private bool isTerminus = false;

    /// <summary>
    /// Shader float on the second material of rendo, set to selectedLineSize on hover and
    /// normalLineSize on exit.
    /// </summary>
    private string linePropertyName = "_OutlineWidth";

    private float selectedLineSize = 0.35f;
    private float normalLineSize = 0.1f;
    /// <summary>
    /// Length in seconds of the grow-in in ScaleOverTime.
    /// </summary>
    private float duration = 0.5f;

    private bool stageAvaible = false;

    private void Start()
    {
        if (isTerminus == true) { return; }
        GetIfStageAvaible();
        GetIfStageHasDataUnlocked();
    }


    private void GetIfStageAvaible()
    {

        bool stageIsAvaible = GM_PlayerData.instance.GetIfStageIsUnlocked(sceneIndex);
        this.gameObject.SetActive(stageIsAvaible);
        if (stageIsAvaible == false) { return; }

        // Just unlocked and never played: start at zero scale and grow in after 0.5 s; meshRail is
        // not activated in this branch. Invoke calls the method by name, so renaming
        // Set_JustUnlockedFeedback stops it without a compile error.
        if (GM_PlayerData.instance.stagesJustUnlocked == sceneIndex && GM_PlayerData.instance.GetIfStageWasPlayed(sceneIndex) == false)
        {
            transform.localScale = Vector3.zero;
            Invoke("Set_JustUnlockedFeedback", 0.5f);
        }
        else
        {
            this.gameObject.SetActive(stageIsAvaible);
            if (meshRail != null)
            {
                meshRail.SetActive(stageIsAvaible);
            }
        }
    }

    private void GetIfStageHasDataUnlocked()
    {
        bool inaction = GM_PlayerData.instance.savedData.stageData[sceneIndex].inactionUnlocked;
        bool action = GM_PlayerData.instance.savedData.stageData[sceneIndex].actionUnlocked;

        if (inaction == false && action == false)
        {
            flagGO.SetActive(false);
        }
        else
        {
            Texture newTexture = null;
            // Exactly one of these three tests matches here, since the both-false case was handled
            // above.
            if (action == false && inaction == true) { newTexture = flag_Half_Full[0]; }
            if (action == true && inaction == false) { newTexture = flag_Half_Full[1]; }
            if (action == true && inaction == true) { newTexture = flag_Half_Full[2]; }

            // Starting the Loop state at a random normalized time keeps several flags from waving
            // in step.
            flagAnim.Play("Loop", 0, Random.Range(0f, 1f));
            flagRendo.material.mainTexture = newTexture;
        }
    }

    private void OnMouseDown()
    {
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.StageSelect) { return; }
        if (LevelSelect_Manager.instance.state != LevelSelect_Manager.EnterStates.WaitForPlayer) { return; }

        LevelSelect_BilboardFeedback.instance.SetStage();
        LevelSelect_Manager.instance.SetTrainDestiny(rail, positionForTrolley.position, GM_SceneLoader.instance.GetAllStagesNames()[sceneIndex]);
        Sound_SoundPlayer.instance.Play("Stage_Confirm");

    }

    private void OnMouseEnter()
    {
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.StageSelect) { return; }

        // materials[1] needs rendo to have at least two materials; reading materials gives this
        // renderer its own instances, so other objects sharing the material are unaffected.
        rendo.materials[1].SetFloat(linePropertyName, selectedLineSize);
        Sound_SoundPlayer.instance.Play("Stage_Hoover");

        LevelSelect_BilboardFeedback.instance.ShowStageNameInBilboard(sceneIndex);
    }

    private void OnMouseExit()
    {
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.StageSelect) { return; }

        rendo.materials[1].SetFloat(linePropertyName, normalLineSize);

        LevelSelect_BilboardFeedback.instance.ShowStageNameInBilboard(-80085);
    }


    private void Set_JustUnlockedFeedback()
    {
        StartCoroutine(ScaleOverTime());
    }

    IEnumerator ScaleOverTime()
    {
        transform.localScale = Vector3.zero;

        float elapsedTime = 0f; // Initialize elapsed time

        // Loop until the duration is reached
        while (elapsedTime < duration)
        {
            // Update elapsed time
            elapsedTime += Time.deltaTime;

            // Calculate the current scale based on elapsed time and the curve
            float t = Mathf.Clamp01(elapsedTime / duration); // Clamp t between 0 and 1 for smoothness
            // Example: 0.25 s into the 0.5 s duration, t is 0.5 and the scale is scaleCurve at
            // 0.5; the clamp keeps the last frame's overshoot from evaluating past 1, and the loop
            // ends with a final set to scale one whatever the curve's last value.
            float scale = scaleCurve.Evaluate(t); // Evaluate the scale based on the curve

            // Set the object's scale
            transform.localScale = Vector3.one * scale;

            // Wait for the next frame
            yield return null;
        }

        // Ensure the final scale is exactly 1
        transform.localScale = Vector3.one;
    }

    public string[] GetStagesNames()
    {
        // Finds the loader by scene search instead of GM_SceneLoader.instance.
        return FindObjectOfType<GM_SceneLoader>().GetAllStagesNames();
    }

    public void MakeChange(int newValue)
    {
        sceneIndex = newValue;
        string stageName = FindObjectOfType<GM_SceneLoader>().GetAllStagesNames()[sceneIndex];
        this.gameObject.name = "Station_" + stageName;

    }

}
