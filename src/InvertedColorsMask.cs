/*
 * Every frame, in edit mode too, writes maskArea's world-space rectangle into targetGraphic's
 * material as the _ClipRect vector (min x, min y, max x, max y). Nothing is written while a
 * reference or the material is missing.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
public class InvertedColorsMask : MonoBehaviour
{
    public RectTransform maskArea;
    public Graphic targetGraphic;

    void Update()
    {
        if (maskArea == null || targetGraphic == null || targetGraphic.material == null)
            return;

        Vector3[] corners = new Vector3[4];
        maskArea.GetWorldCorners(corners);

        // Clip rect from bottom-left to top-right corner
        Vector4 clipRect = new Vector4(
            corners[0].x ,
            corners[0].y ,
            corners[2].x ,
            corners[2].y 
        );

        targetGraphic.material.SetVector("_ClipRect", clipRect);
    }
}
