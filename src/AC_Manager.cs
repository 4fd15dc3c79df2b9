using UnityEngine;

/// <summary>
/// Runs the surveillance cameras stage: the cameras take their setups, the player picks which one
/// records, and the time the trolley spends on the recording camera decides the outcome once the
/// trolley stops.
/// </summary>
public class AC_Manager : MonoBehaviour
{
    public static AC_Manager instance;

    [SerializeField] private AC_CameraSystem cameraSystem;
    [SerializeField] private AC_CamSetup[] setups;
    [SerializeField] private Texture[] feeds;
    [Space(10)]
    [SerializeField] private Trolley_MovementAnimation trolley;
    [SerializeField] private BoxCollider trolleyCollider;
    /// <summary>
    /// Seconds of the trolley on the recording camera that the stage asks for.
    /// </summary>
    [SerializeField] private float timeToRecord = 5f;

    private float trolleyTimeInCamera;
    private bool stageSetUp, stageEnded;

    private void Awake()
    {
        instance = this;
    }

    // Runs in the first Update, not Start: Unity gives no order between Starts, and each camera
    // takes its Camera in its own.
    private void SetUpStage()
    {
        stageSetUp = true;
        // A camera must be recording before the setups hand its view to the main camera.
        cameraSystem.ChangeCameraStart(0);
        cameraSystem.SetCamerasConfiguration(setups);
        for (int i = 0; i < feeds.Length; i++) cameraSystem.ChangeButtonFeed(i, feeds[i]);
        trolley.SetActionToTriggerOnStop(EndStage);
    }

    private void Update()
    {
        if (!stageSetUp) SetUpStage();
        if (stageEnded) return;
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;
        cameraSystem.UpdateMainCameraPosition();
        cameraSystem.GetIfTrolleyOnCamera(trolleyCollider);
    }

    public Vector3 GetTrolleyPos()
    {
        return trolleyCollider.transform.position;
    }

    public void AddTrolleyTimeInCamera()
    {
        trolleyTimeInCamera += Time.deltaTime;
    }

    public void ChangeCamera(int camID)
    {
        if (stageEnded) return;
        if (InGameMasters_LevelFlowController.instance.state != InGameMasters_LevelFlowController.InGameStates.InGame) return;
        cameraSystem.ChangeCamera(camID);
    }

    /// <summary>
    /// The trolley stopped: the feeds go to static, and recording long enough wins the stage.
    /// </summary>
    private void EndStage()
    {
        if (stageEnded) return;
        stageEnded = true;
        cameraSystem.SetStaticAsLoop();
        if (trolleyTimeInCamera >= timeToRecord) InGameMasters_LevelFlowController.instance.GivePlayerPointsActionStage();
        else
        {
            Sound_SoundPlayer.instance.Play("Lose");
            InGameMasters_LevelFlowController.instance.GivePittyPointsActionStage();
        }
        InGameMasters_LevelFlowController.instance.FinishStageAndSaveGameAfterTime(3f);
    }
}
