using UnityEngine;

public class MeinFuture_CensorMovement : MonoBehaviour
{
    [SerializeField] private Camera mainCamera;
    [SerializeField] private RectTransform canvas;   // The parent Canvas
    [SerializeField] private RectTransform recttoMove;

    [SerializeField] private Transform target;

    /// <summary>
    /// Keeps the censor rect over the target by mapping viewport 0..1 to canvas coordinates centred
    /// on 0. Example: viewport x 0.75 on a 1920-wide canvas gives 480.
    /// </summary>
    private void Update()
    {
        // Get the canvas position of a world game object
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(target.position);
        Vector3 canvasPosition = new Vector3(
            viewportPosition.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f,
            viewportPosition.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f,
            0);

        // Update image position
        recttoMove.localPosition = canvasPosition;
    }
}
