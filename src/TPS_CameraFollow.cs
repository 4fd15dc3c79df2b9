/*
 * Moves the camera toward the player plus an offset once the game has left OnLoad, adds a fading
 * random shake, and turns the skybox to match the camera's sideways position. Other scripts steer
 * it through public calls: ChangeCamSpeed switches the smoothing time from
 * followSmoothStartNGame.x to .y, DoShakeCamera restarts the shake, and
 * CameraTargetOffsetExtraAfterHit pulls the target further back.
 */
using UnityEngine;

public class TPS_CameraFollow : MonoBehaviour
{
    [SerializeField] private Vector2 followSmoothStartNGame = new Vector2(0.5f, 0.25f);
    private float smoothSpeed;

    [SerializeField] private Vector3 offset;

    [SerializeField] private Vector2 xLimits;

    [SerializeField] private Transform player;

    [SerializeField] private Transform cameraTrans;

    private Vector3 desirePosition;
    private Vector3 velocity;

    [Space(20)]
    private string skyBoxRotation = "_Rotation";
    [SerializeField] private float skyboxRotationSpeed = 25;

    private float shakeDuration = 1.5f;
    private float shakeDistance = 0.25f;
    private float shakeTimeElapsed;
    private bool isShaking;

    private float collitionMultiplayer = 1;

    private void Start()
    {
        smoothSpeed = followSmoothStartNGame.x;
        RenderSettings.skybox.SetFloat(skyBoxRotation, 180);
    }

    void Update()
    {
        if(TPS_GlobalController.instance.state == TPS_GlobalController.TPS_GameStates.OnLoad)
        {
            return;
        }

        desirePosition = player.position + offset;
        // The camera follows the runner's lane within xLimits.
        desirePosition.x = Mathf.Clamp(desirePosition.x, xLimits.x, xLimits.y);

        cameraTrans.position = Vector3.SmoothDamp(cameraTrans.position, desirePosition, ref velocity, smoothSpeed);

        // The shake is added after SmoothDamp, so the next frame's damping starts from the shaken
        // position.
        cameraTrans.position += GetShakeOffset();

        // The skybox target is 180 at x = 0 and drops 1.2 per unit of x, so at x = 5 it is 174;
        // MoveTowards limits the change to skyboxRotationSpeed per second.
        float skyBoxRot = 180 + (cameraTrans.transform.position.x * -1.2f);
        float skyBoxVal = RenderSettings.skybox.GetFloat(skyBoxRotation);
        skyBoxVal = Mathf.MoveTowards(skyBoxVal, skyBoxRot, skyboxRotationSpeed * Time.deltaTime);

        RenderSettings.skybox.SetFloat(skyBoxRotation, skyBoxVal);
    }

    private Vector3 GetShakeOffset()
    {
        if (!isShaking)
        {
            return Vector3.zero;
        }

        // alpha falls linearly from 1 to 0 over shakeDuration; at 0.75 s of 1.5 s with multiplier
        // 1 the offset radius is 0.125.
        float alpha = Mathf.Clamp01(1f - shakeTimeElapsed / shakeDuration);

        float shakeAmount = shakeDistance * alpha * collitionMultiplayer;

        Vector3 randomOffset = Random.insideUnitSphere * shakeAmount;

        shakeTimeElapsed += Time.deltaTime;

        if(shakeTimeElapsed >= shakeDuration)
        {
            isShaking = false;
            return Vector3.zero;
        }

        return randomOffset;
    }

    [ContextMenu("cheiq")]
    public void DoShakeCamera(float collitionMultiplier)
    {
        collitionMultiplayer = collitionMultiplier;
        shakeTimeElapsed = 0;
        isShaking = true;
    }

    public void ChangeCamSpeed()
    {
        smoothSpeed = followSmoothStartNGame.y;
    }

    public void CameraTargetOffsetExtraAfterHit(float extra)
    {
        // Calls add up: two calls with 5 move the target 10 units along -z.
        offset += Vector3.back * extra;
    }

    [ContextMenu("GetOffSet")]
    void GetOffset()
    {
        // Editor menu helper that stores the current camera-to-player difference as the offset.
        offset = transform.position - player.position;
    }
}
