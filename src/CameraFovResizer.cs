/*
 * Sets the camera's vertical FOV so the first two references fit on screen with padding. It
 * recomputes when the aspect ratio changes by more than 0.01, and it passes the result to
 * CameraFollow as its base FOV.
 */
using UnityEngine;

public class CameraFovResizer : MonoBehaviour
{
    [SerializeField] private Camera cam;
    [SerializeField] private Transform[] references;
    [SerializeField] private float paddingPercent = 0.1f;
    private float lastAspect;

    private void Start()
    {
        // The first fit waits 0.1 s. lastAspect stays 0 until then, so Update also refits during
        // that wait.
        Invoke("WaitThenStart", .1f);
    }

    void WaitThenStart()
    {
        UpdateFOV();
        lastAspect = cam.aspect;
    }

    void Update()
    {
        if (Mathf.Abs(cam.aspect - lastAspect) > 0.01f)
        {
            UpdateFOV();
            lastAspect = cam.aspect;
        }
    }

    void UpdateFOV()
    {
        Vector3 midpoint = (references[0].position + references[1].position) / 2f;
        float distance = Vector3.Distance(references[0].position, references[1].position);
        Vector3 directionToMidpoint = midpoint - cam.transform.position;

        Vector3 p1Local = cam.transform.InverseTransformPoint(references[0].position);
        Vector3 p2Local = cam.transform.InverseTransformPoint(references[1].position);

        float width = Mathf.Abs(p1Local.x - p2Local.x);
        float height = Mathf.Abs(p1Local.y - p2Local.y);

        width *= (1f + paddingPercent);

        // Vertical angle needed for the padded height, measured at the depth of the first
        // reference.
        float fovRadiansVertical = Mathf.Atan2((height * (1 + paddingPercent)) / 2, Mathf.Abs(p1Local.z)) * Mathf.Rad2Deg * 2f;

        float fovRadiansHorizontal = Mathf.Atan2(width / 2, Mathf.Abs(p1Local.z)) * Mathf.Rad2Deg * 2f;
        // Turns the horizontal need into a vertical FOV. For example, 90° horizontal at aspect 2
        // gives 2·atan(tan 45° / 2), about 53.13°.
        float aspectCorrectedFOV = 2 * Mathf.Atan(Mathf.Tan(fovRadiansHorizontal * Mathf.Deg2Rad / 2) / cam.aspect) * Mathf.Rad2Deg;

        // Takes the larger angle, so both width and height fit.
        cam.fieldOfView = Mathf.Max(fovRadiansVertical, aspectCorrectedFOV);

        if(CameraFollow.instance != null)
        {
            CameraFollow.instance.SetOgFov(cam.fieldOfView);
        }
    }
}
