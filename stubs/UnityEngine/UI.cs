// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.EventSystems): graphics hold their
// colour, material and sprite; nothing is drawn. Positions on screen are the canvas's pixels.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // An overlay canvas (no camera) places its rects in screen pixels, so the screen point is
        // taken into the rect's local space through the hierarchy.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
        // With no camera (an overlay canvas) world positions are screen pixels; with one, the camera maps them.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            Vector3 p = cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
            return rect.rect.Contains(local);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        private static Material defaultMaterial;
        private Material materialValue;

        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public virtual Material material
        {
            get { return materialValue ?? (defaultMaterial ?? (defaultMaterial = new Material((Shader)null) { name = "Default UI Material" })); }
            set { materialValue = value; }
        }
        public virtual Material materialForRendering { get { return material; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public int fillOrigin { get; set; }
    }
}
