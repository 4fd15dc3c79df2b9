/*
 * Handles the player's lever choice in this stage. Hovering outlines the lever. Clicking it while
 * the game is in play, before the scripted character acts, locks out that character, disables the
 * point giver and stage finishers, and starts a state machine. Update then rotates the lever along
 * a curve and slows the trolley from 1.5 to 0 along a second curve. It grants points one second
 * later and finishes the stage five seconds after the stop.
 */
using UnityEngine;

public class Diferent_Pov_Lever : MonoBehaviour
{
    #region VARIABLES

    private LeverStates states;

    string linePropertyName = "_OutlineWidth";
    float lineSize = .0125f;

    bool wasActivated;

    [HideInInspector] public bool isTooLate;

    [SerializeField] private Diferent_Pov_HumanInLever humanInlever;
    [SerializeField] private Trolley_MovementAnimation trolleyEngine;

    [SerializeField] private Transform leverObj;
    [SerializeField] private Transform[] leverPositions;
    [SerializeField] private Renderer rendo;

    [SerializeField] private AnimationCurve leverCurve;

    private float leverLerpCounter;

    [Space(20)]
    [SerializeField] private AnimationCurve deAcelCurve;

    private float speedCounter;
    private float currentVelocity;

    [Space(20)]
    [SerializeField] private float leverSpeed = 1.25f;
    [SerializeField] private float deAcelerationSpeed = .25f;

    [Space(30)]
    [SerializeField] private Sound_SoundPlayer trolleyPlayer;
    [SerializeField] private GameObject pointGiver;

    [Space(20)]
    private float waitUntilLevelEnd = 5;
    [SerializeField] private GameObject[] stageFiniishers; 

    #endregion

    #region METHODS

    private void Update()
    {
        switch (states)
        {
            case LeverStates.Idle:
                break;
            case LeverStates.MoveLever:

                leverLerpCounter += Time.deltaTime * leverSpeed;
                leverLerpCounter = Mathf.Clamp01(leverLerpCounter);

                float leverEval = leverCurve.Evaluate(leverLerpCounter);

                leverObj.rotation = Quaternion.Lerp(leverPositions[0].rotation, leverPositions[1].rotation, leverEval);

                // Leaving MoveLever needs the curve to return exactly 1 at time 1, since the
                // counter is clamped to 1 and the check compares for equality.
                if (leverEval != 1) break;

                states = LeverStates.DeAcelTrolley;

                break;
            case LeverStates.DeAcelTrolley:

                speedCounter += Time.deltaTime * deAcelerationSpeed;
                speedCounter = Mathf.Clamp01(speedCounter);

                float speedEval = deAcelCurve.Evaluate(speedCounter);

                // A curve value of 0 gives the full 1.5 speed and 1 gives a stop; dividing by 1.5
                // maps the same value to a shake from 1 down to 0, e.g. a curve value of 0.5 gives
                // speed 0.75 and shake 0.5.
                float trolleyVel = Mathf.Lerp(1.5f, 0, speedEval);

                trolleyEngine.FeedTrolleySpeed(trolleyVel);
                trolleyEngine.FeedTrolleyShake(trolleyVel / 1.5f);

                if (speedEval != 1) break;

                states = LeverStates.WaitForEndOfStage;
                Invoke("Points", 1f);

                break;
            case LeverStates.WaitForEndOfStage:

                waitUntilLevelEnd -= Time.deltaTime;

                if (waitUntilLevelEnd > 0) break;

                EndLevel();
                // Returning to Idle stops Update from calling EndLevel again on later frames.
                states = LeverStates.Idle;

                break;
            default:
                break;
        }
    }

    void Points() => InGameMasters_LevelFlowController.instance.GivePlayerPoints();
    void EndLevel() => InGameMasters_LevelFlowController.instance.FinishStageAndSaveGame();

    private void OnMouseEnter()
    {
        if (wasActivated) return;

        // Material slot 1 carries the outline; it is widened on hover even outside play, and only
        // the hover sound depends on the game state.
        rendo.materials[1].SetFloat(linePropertyName, lineSize);

        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;

        Sound_SoundPlayer.instance.Play("Stage_Hoover");
    }

    private void OnMouseExit()
    {
        rendo.materials[1].SetFloat(linePropertyName, 0);
    }

    private void OnMouseDown()
    {
        if (InGameMasters_LevelFlowController.instance == null) return;
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;

        // isTooLate is set by Diferent_Pov_HumanInLever when the trolley reaches it first, so the
        // click is refused after that.
        if (isTooLate) return;
        if (wasActivated) return;

        wasActivated = true;

        // Tells the scripted character the choice is taken, so its trigger then does nothing.
        humanInlever.desitionWasMade = true;

        pointGiver.SetActive(false);
        GM_PlayerData.instance.SetHasPlayerDidSomething();
        rendo.materials[1].SetFloat(linePropertyName, 0);

        trolleyPlayer.FadeOut("Loop", 2);
        trolleyPlayer.Play("Break");

        foreach (GameObject finisher in stageFiniishers)
        {
            finisher.SetActive(false);
        }

        states = LeverStates.MoveLever;
    }

    #endregion

    enum LeverStates
    {
        Idle,
        MoveLever,
        DeAcelTrolley,
        WaitForEndOfStage
    }

}
