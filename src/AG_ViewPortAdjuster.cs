using UnityEngine;

//Might be something we can carry for the rest of the games
//We may have problems with resolution change, but it's super cool itself since
//it makes straight up forced viewports 
public class AG_ViewPortAdjuster : MonoBehaviour
{
    [SerializeField] private RectTransform uiImage;
    private Camera cam;

    void Start()
    {
        cam = GetComponent<Camera>();
        UpdateCameraViewport();
    }

    void Update()
    {
        UpdateCameraViewport();
    }

    /// <summary>
    /// Fits the camera viewport to the on-screen rectangle of uiImage every frame. Corner 0 is
    /// bottom-left and corner 2 is top-right. For example, an image spanning 480..1440 px on a 1920
    /// px screen gives x 0.25 and width 0.5.
    /// </summary>
    void UpdateCameraViewport()
    {
        if (uiImage == null) return;

        Vector3[] worldCorners = new Vector3[4];
        uiImage.GetWorldCorners(worldCorners);

        Vector3 minWorld = worldCorners[0];
        Vector3 maxWorld = worldCorners[2];

        // A null camera maps points as for a screen-space overlay canvas.
        Vector2 minScreen = RectTransformUtility.WorldToScreenPoint(null, minWorld);
        Vector2 maxScreen = RectTransformUtility.WorldToScreenPoint(null, maxWorld);

        float x = minScreen.x / Screen.width;
        float y = minScreen.y / Screen.height;
        float width = (maxScreen.x - minScreen.x) / Screen.width;
        float height = (maxScreen.y - minScreen.y) / Screen.height;

        cam.rect = new Rect(x, y, width, height);
    }
}
