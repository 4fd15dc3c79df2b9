/*
 * Holds a string id next to an ink canvas, and paints the given brush onto that canvas at a UV
 * coordinate.
 */
using Es.InkPainter;
using UnityEngine;

public class Wet_Canvases : MonoBehaviour
{
    [SerializeField]
    public string id;
    
    [SerializeField]

    public InkCanvas canvas;

    public void Wet(Brush brush, Vector2 coordinate)
    {
        canvas.PaintUVDirect(brush,coordinate,null);
    }
}
