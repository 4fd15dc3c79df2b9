/*
 * Coordinates a set of cinematic cameras. Start gives each camera a back-reference and disables
 * it. Start_CinematicShow then turns off the main camera and listener, activates the first
 * cinematic camera, changes the HUD and sound settings, and feeds the trolley an elapsed time.
 * After that, cameras call ChangeCamera from their triggers to take over by ID.
 */
using UnityEngine;
using System;

public class Director_CameraDirector : MonoBehaviour
{
    #region VARIABLES
    bool showStarted;

    [SerializeField] private Director_Camera_Beheaviour[] cameras;

    [SerializeField] private Camera cam;
    [SerializeField] private AudioListener listener;
    [SerializeField] private GameObject filter;
    [SerializeField] private GameObject pointerCanvas;
    [SerializeField] private Trolley_MovementAnimation trolley;
    [SerializeField] private Sound_SoundPlayer[] allSoundSources;


    #endregion

    #region METHODS
    public void Start()
    {
        foreach (Director_Camera_Beheaviour _cam in cameras)
        {
            _cam.director = this;
            _cam.CameraStart();
        }
    }

    public void Start_CinematicShow()
    {
        showStarted = true;
        cam.enabled = false;
        cameras[0].DeActivateActivateCamera(true);
        listener.enabled = false;

        foreach (Sound_SoundPlayer source in allSoundSources) { source.ChangeDistanceOverride(1); }

        filter.gameObject.SetActive(true);
        pointerCanvas.SetActive(false);
        trolley.FeedTrolleyElapsedTime(4);
        GM_PlayerData.instance.TurnOnOffGrayPointsDisplayer(false);
    }

    public void ChangeCamera(string cameraID)
    {
        // Camera triggers can fire before the show begins; those calls are ignored, so the main
        // camera stays in use.
        if (!showStarted) return;

        Director_Camera_Beheaviour cam = Array.Find<Director_Camera_Beheaviour>(cameras, cam => cam.cameraID == cameraID);

        if (cam == null) return;

        foreach(Director_Camera_Beheaviour _cam in cameras)
        {
            _cam.DeActivateActivateCamera(false);
        }

        cam.DeActivateActivateCamera(true);
    }
    #endregion

}
