/*
 * Keeps a UI element over a world object. Each frame it projects the target to viewport space (0
 * to 1) and maps that to canvas-local coordinates centred on the canvas middle.
 */
using UnityEngine;

public class TitleScreen_UI_FollowObjectOnScene : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] Camera mainCamera;
    [SerializeField] RectTransform canvas;
    [SerializeField] RectTransform thisRect;
    [SerializeField] Transform target;

    void Update()
    {
        // Example: on a 1920-wide canvas, viewport x 0.5 maps to 0 and x 0 maps to -960.
        Vector3 viewPortPosition = Camera.main.WorldToViewportPoint(target.position);
        Vector3 newPos = new Vector3(viewPortPosition.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f,
                                        viewPortPosition.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f, 0);
        thisRect.localPosition = newPos;
    }
}
