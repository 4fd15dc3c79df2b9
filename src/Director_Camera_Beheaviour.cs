/*
 * One cinematic camera that the director switches on by ID. While active, Update applies one of
 * three motions each frame: drift at a fixed velocity, keep the offset to the target captured at
 * activation, or turn to face the target.
 */
using UnityEngine;

public class Director_Camera_Beheaviour : MonoBehaviour
{
    #region VARIABLES
    bool cameraIsActive;

    [SerializeField] private FollowBehe behe;

    [HideInInspector] public Director_CameraDirector director;
    [SerializeField] public string cameraID;

    private Camera _camera;
    private AudioListener _listener;

    [Space(20)]
    [SerializeField] private Transform target;
    [SerializeField] private Vector3 addToPosPerSec;

    Vector3 offset;
    #endregion

    #region METHODS

    /// <summary>
    /// Caches the child Camera and AudioListener that every other method uses, so it must run
    /// first; the director calls it from its own Start.
    /// </summary>
    public void CameraStart()
    {
        _camera = GetComponentInChildren<Camera>();
        _listener = GetComponentInChildren<AudioListener>();

        _camera.enabled = false;
        _listener.enabled = false;
    }

    public void DeActivateActivateCamera(bool activate)
    {
        // The offset is recorded on every switch, so Follow keeps the relative position the camera
        // had at the moment it was turned on.
        offset = _camera.transform.position - target.transform.position;

        _camera.enabled = activate;
        _listener.enabled = activate;

        cameraIsActive = activate;
    }

    /// <summary>
    /// The drift is scaled by frame time, e.g. (0,0,2) moves the camera 2 units per second along z.
    /// </summary>
    public void StillBeheaviour() => _camera.transform.position += addToPosPerSec * Time.deltaTime;
    public void FollowBeheaviour() => _camera.transform.position = target.transform.position + offset;
    /// <summary>
    /// Looks along the vector from the camera to the target.
    /// </summary>
    public void RotateTo() => _camera.transform.rotation = Quaternion.LookRotation(target.position - _camera.transform.position);

    private void Update()
    {
        if (!cameraIsActive) return;

        switch (behe)
        {
            case FollowBehe.Still:
                StillBeheaviour();
                break;
            case FollowBehe.Follow:
                FollowBeheaviour();
                    break;
            case FollowBehe.RotateTo:
                RotateTo();
                    break;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag != "Trolley") return;

        director.ChangeCamera(cameraID);
    }


    #endregion

    enum FollowBehe
    {
        Still,
        Follow,
        RotateTo
    }

}
