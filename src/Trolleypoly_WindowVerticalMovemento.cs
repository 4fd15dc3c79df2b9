/*
 * Makes a panel follow the mouse vertically each frame, clamped so the whole panel stays inside
 * the canvas.
 */
using UnityEngine;

public class Trolleypoly_WindowVerticalMovemento : MonoBehaviour
{
    [SerializeField]private RectTransform selfRect;
    [SerializeField]private RectTransform canvasRect; 
    // Update is called once per frame
    void Update()
    {
        //vertical and it follows
        Vector2 mousePos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, null, out mousePos);

        float halfSize = selfRect.rect.height * 0.5f;
        // Example: a canvas 1080 high and a panel 200 high keep the panel's centre between -440
        // and 440.
        float min = (-canvasRect.rect.height / 2) + halfSize;
        float max = (canvasRect.rect.height / 2) - halfSize;
        float yValue = Mathf.Clamp(mousePos.y, min, max);
        
        selfRect.anchoredPosition = new Vector2(selfRect.anchoredPosition.x, yValue);
    }
}
