/*
 * Makes a stage model in level select clickable. Hovering while in StageSelect thickens the
 * outline on the renderer's second material, plays a sound and shows the localized stage name on
 * the billboard; leaving restores the outline and clears the name. Clicking, when allowed, locks
 * the billboard and hands the rail, stop position, scene and state to LevelSelect_Manager, which
 * moves the trolley and loads the scene.
 */
using UnityEngine;
using UnityEngine.Splines;

public class LevelSelect_GoToSpecificStage : MonoBehaviour
{
    private string linePropertyName = "_OutlineWidth";
    private float selectedLineSize = 0.35f;
    private float normalLineSize = 0.1f;

    [SerializeField] private bool noAction;

    [Space(20)]
    [SerializeField] private string levelToLoad;
    [SerializeField] private GM_GameDirector.GameState gameStateAfterLoad;
    [SerializeField] private TextAsset stageName;
    private string nameLocalized;

    [SerializeField] private Transform positionForTrolley;
    [SerializeField] private SplineContainer rail;
    [SerializeField] private Renderer rendo;

    private void Start()
    {
        // The first entry of the descriptions read from stageName is used as the displayed name.
        nameLocalized = GM_LanguageTextFeeder.GetLevelSpecificItemDescriptions(stageName)[0];
    }

    private void OnMouseDown()
    {
        // noAction blocks only clicks; the hover highlight and name still work.
        if (noAction) return;
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.StageSelect) return;
        if (LevelSelect_Manager.instance.state != LevelSelect_Manager.EnterStates.WaitForPlayer) return;

        // Locking before the move keeps this name on the billboard, since the mouse-exit clear is
        // then ignored.
        LevelSelect_BilboardFeedback.instance.SetStage();
        LevelSelect_Manager.instance.SetTrainDestiny(
            rail,
            positionForTrolley.position,
            levelToLoad,
            gameStateAfterLoad
            );
        Sound_SoundPlayer.instance.Play("Stage_Confirm");
    }

    private void OnMouseEnter()
    {
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.StageSelect) return;

        // rendo needs at least two materials; index 1 carries the outline property.
        rendo.materials[1].SetFloat(linePropertyName, selectedLineSize);
        Sound_SoundPlayer.instance.Play("Stage_Hoover");

        LevelSelect_BilboardFeedback.instance.ShowStageNameManually(nameLocalized);
    }

    private void OnMouseExit()
    {
        if (GM_GameDirector.instance.gameState != GM_GameDirector.GameState.StageSelect) return;

        rendo.materials[1].SetFloat(linePropertyName, normalLineSize);

        LevelSelect_BilboardFeedback.instance.ShowStageNameInBilboard(-80085);
    }
}
