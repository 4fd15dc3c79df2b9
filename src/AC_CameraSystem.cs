/*
 * Coordinates an array of AC_Camera objects, their AC_ScreenButton entries and one main camera,
 * with index i in cameras and buttons referring to the same camera. SetCamerasConfiguration puts
 * each camera into its mode from a setup, ChangeCameraStart or ChangeCamera selects which one the
 * main camera mirrors, and UpdateMainCameraPosition recopies that view. GetIfTrolleyOnCamera tests
 * every camera against the trolley's box collider, updates each camera's visibility flags, reports
 * time on the selected camera to AC_Manager and tells buttons when their state changes. The static
 * animation flashes on setup and switches, and SetStaticAsLoop makes it steady.
 */
using UnityEngine;

public class AC_CameraSystem : MonoBehaviour
{
    [HeaderAttribute("----CAMERAS---- ")]
    [SpaceAttribute(10f)]

    [SerializeField] private Camera mainCam;

    [SerializeField] private AC_StaticAnim staticAni;

    [SpaceAttribute(5f)]
    [SerializeField]private AC_Camera[] cameras;

    [SpaceAttribute(5f)]
    [SerializeField]private AC_ScreenButton[] buttons;

    //-------
    private int previusCam = 0;
    /// <summary>
    /// Starts negative, so it matches no camera ID and the first selection always goes through;
    /// SetCamerasConfiguration, UpdateMainCameraPosition and ChangeCamera index arrays with it or
    /// its old value, so ChangeCameraStart, which reads no previous index, has to select a camera
    /// before them.
    /// </summary>
    private int currentCam = -80085;
    /// <summary>
    /// How many of the collider's eight bounding-box corners must project onto the screen for it to
    /// count as seen.
    /// </summary>
    private float minVisiblePoints = 4;

    //-------------------------------------
    public void SetCamerasConfiguration(AC_CamSetup[] setups)
    {
        // setups, cameras and buttons are matched by index, so cameras and buttons need at least
        // setups.Length entries.
        for (int i = 0; i < setups.Length; i++)
        {
            // Twice the distance from the setup's start point to its marker. Example: a marker 6
            // units from the start gives 12, which becomes the camera's visibility range and, for
            // the two stepped modes, their follow distance.
            float distanceValue_Finish = Vector3.Distance(setups[i].start.position, setups[i].distanceMarker.position) * 2;

            cameras[i].SetFOV(setups[i].fov);
            cameras[i].SetDistance(distanceValue_Finish);

            buttons[i].DoStatic(AC_StaticAnim.StaticType.Flash);

            switch (setups[i].behaviour)
            {
                case AC_Camera.CameraBehavior.Fixed:

                    cameras[i].Start_Fixed(setups[i].start.rotation, setups[i].start.position);

                    break;
                case AC_Camera.CameraBehavior.MoveWithTarget:

                    // The offset is taken from the trolley's position at this moment.
                    cameras[i].Start_MoveWithTarget(setups[i].start.rotation, setups[i].start.position, AC_Manager.instance.GetTrolleyPos());

                    break;
                case AC_Camera.CameraBehavior.RotateTowardsTarget:

                    cameras[i].Start_RotateTowardsTarget(setups[i].start.position, setups[i].start.rotation, distanceValue_Finish);

                    break;
                case AC_Camera.CameraBehavior.MoveBetween2Points:

                    cameras[i].MoveBetween_Start(setups[i].start.position, setups[i].end.position, setups[i].evaluateStart.position, setups[i].evaluateEnd.position, setups[i].start.rotation, distanceValue_Finish);

                    break;
            }
        }

        // After configuring, the main camera immediately mirrors the selected camera.
        cameras[currentCam].GiveCameraData(ref mainCam);
        staticAni.SetStatic(AC_StaticAnim.StaticType.Flash);
    }


    public void ChangeCameraStart(int camID)
    {
        if (currentCam == camID) { return; }
        previusCam = currentCam;
        currentCam = camID;

        // Only the new camera's button is switched to recording; no previous button is touched and
        // no static flash plays.
        buttons[currentCam].ChangeRecordingState(true);

        cameras[currentCam].GiveCameraData(ref mainCam);
    }

    /// <summary>
    /// Returns false and changes nothing when camID is already selected; otherwise moves the
    /// recording indicator from the previous button to the new one, mirrors the new camera and
    /// flashes static.
    /// </summary>
    public bool ChangeCamera(int camID)
    {


        if (currentCam == camID) { return false; }
        previusCam = currentCam;
        currentCam = camID;


        buttons[previusCam].ChangeRecordingState(false);
        buttons[currentCam].ChangeRecordingState(true);


        cameras[currentCam].GiveCameraData(ref mainCam);


        staticAni.SetStatic(AC_StaticAnim.StaticType.Flash);

        return true;
    }

    /// <summary>
    /// GiveCameraData copies values rather than linking the cameras, so this must run again
    /// whenever the selected camera moves.
    /// </summary>
    public void UpdateMainCameraPosition()
    {
        cameras[currentCam].GiveCameraData(ref mainCam);
    }

    /// <summary>
    /// The old onCamCurrent is saved as onCamPrevius before recomputing, so a button is told only
    /// when its state changes between checks, while AddTrolleyTimeInCamera runs on every check in
    /// which the selected camera sees the trolley.
    /// </summary>
    public void GetIfTrolleyOnCamera(BoxCollider col)
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].onCamPrevius = cameras[i].onCamCurrent;

            cameras[i].onCamCurrent = IsInSight(col, cameras[i].theCamera, cameras[i].distance);
            cameras[i].distanceFromObject = GiveCameraClosestnest(col, cameras[i].theCamera);


            if (i == currentCam && cameras[i].onCamCurrent == true)
            {
                AC_Manager.instance.AddTrolleyTimeInCamera();
            }

            if (cameras[i].onCamPrevius != cameras[i].onCamCurrent)
            {
                buttons[i].ChangeOnCameraState(cameras[i].onCamCurrent);
            }
        }
    }

    /// <summary>
    /// Cheap rejections come first: the collider's transform position behind the camera or farther
    /// than distance. Then the eight corners of the collider's world-space bounds are tested,
    /// returning true as soon as minVisiblePoints of them are in front and inside the viewport; a
    /// box whose corners spill off screen can count as unseen even when its centre is visible.
    /// </summary>
    bool IsInSight(BoxCollider targetCollider, Camera theCamera, float distance)
    {
        // Check if the collider is at least within the distance from the camera
        Vector3 directionToTargetColl = targetCollider.transform.position - theCamera.transform.position;

        if (Vector3.Dot(theCamera.transform.forward, directionToTargetColl.normalized) < 0)
        {
            // Collider is behind the camera, so not visible
            return false;
        }

        if (Vector3.Distance(targetCollider.transform.position, theCamera.transform.position) > distance) { return false; }

        // Calculate the bounds of the collider's bounding box
        int visiblePoints = 0; // Count of visible points
        Bounds bounds = targetCollider.bounds;
        Vector3[] corners = new Vector3[8];
        corners[0] = new Vector3(bounds.min.x, bounds.min.y, bounds.min.z);
        corners[1] = new Vector3(bounds.min.x, bounds.min.y, bounds.max.z);
        corners[2] = new Vector3(bounds.min.x, bounds.max.y, bounds.min.z);
        corners[3] = new Vector3(bounds.min.x, bounds.max.y, bounds.max.z);
        corners[4] = new Vector3(bounds.max.x, bounds.min.y, bounds.min.z);
        corners[5] = new Vector3(bounds.max.x, bounds.min.y, bounds.max.z);
        corners[6] = new Vector3(bounds.max.x, bounds.max.y, bounds.min.z);
        corners[7] = new Vector3(bounds.max.x, bounds.max.y, bounds.max.z);

        // Iterate over each corner of the bounding box
        for (int i = 0; i < corners.Length; i++)
        {
            Vector3 corner = corners[i];
            Vector3 directionToCorner = corner - theCamera.transform.position;

            // Check if the corner is in front of the camera
            if (Vector3.Dot(theCamera.transform.forward, directionToCorner.normalized) < 0) { continue; }

            // Convert the corner position to viewport space
            Vector3 viewportPoint = theCamera.WorldToViewportPoint(corner);

            // Check if the corner is within the viewport boundaries
            if (viewportPoint.z > 0 && viewportPoint.x >= 0 && viewportPoint.x <= 1 && viewportPoint.y >= 0 && viewportPoint.y <= 1)
            {
                visiblePoints += 1;
                // Check if the count of visible points meets the minimum threshold
                if (visiblePoints >= minVisiblePoints)
                {
                    return true; // Collider is visible
                }
            }
        }

        return false; // Collider is not visible
    }

    /// <summary>
    /// Measures to the collider's transform position, not to the nearest point of its bounds.
    /// </summary>
    float GiveCameraClosestnest(BoxCollider targetCollider, Camera theCamera)
    {
        return Vector3.Distance(targetCollider.transform.position, theCamera.transform.position);
    }

    public void ChangeButtonFeed(int buttonID, Texture newFeed)
    {
        buttons[buttonID].ChangeCameraFeed(newFeed);
    }

    /// <summary>
    /// Switches every button and the main static animation to the Stay type.
    /// </summary>
    public void SetStaticAsLoop()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].DoStatic(AC_StaticAnim.StaticType.Stay);
        }

        staticAni.SetStatic(AC_StaticAnim.StaticType.Stay);
    }

}
