using UnityEngine;

/// <summary>
/// One monitor of the surveillance desk: it shows its camera's feed, whether that camera sees the
/// trolley and whether it is the one recording. Clicking it records from its camera.
/// </summary>
public class AC_ScreenButton : MonoBehaviour
{
    [SerializeField] private int cameraID;
    [Space(10)]
    [SerializeField] private Renderer screen;
    [SerializeField] private GameObject recordingSign;
    [SerializeField] private GameObject onCameraSign;
    [SerializeField] private AC_StaticAnim staticAnim;

    public void ChangeCameraFeed(Texture feed)
    {
        screen.material.mainTexture = feed;
    }
    public void ChangeOnCameraState(bool onCamera)
    {
        onCameraSign.SetActive(onCamera);
    }
    public void ChangeRecordingState(bool recording)
    {
        recordingSign.SetActive(recording);
    }
    public void DoStatic(AC_StaticAnim.StaticType type)
    {
        staticAnim.SetStatic(type);
    }

    private void OnMouseDown()
    {
        AC_Manager.instance.ChangeCamera(cameraID);
    }
}
