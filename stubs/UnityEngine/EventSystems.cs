// Stand-in for Unity's UI event system (UnityEngine.EventSystems, UnityEngine.UI.GraphicRaycaster):
// the raycaster answers from the graphics under it whose rects hold the pointer, in screen pixels.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        // The first enabled event system in the scene.
        public static EventSystem current
        {
            get { return FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled); }
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        protected EventSystem eventSystem { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        public int index;
        public int depth;
        public Vector2 screenPosition;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}

namespace UnityEngine.UI
{
    public class Mask : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        // Graphics under this object (the canvas) that are active, enabled and raycast targets, whose
        // rect and every enclosing Mask hold the point (an overlay canvas: world corners are screen
        // pixels). The topmost, last in hierarchy order, comes first; results are appended.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Vector2 point = eventData.position;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic g = graphics[i];
                if (!g.raycastTarget || !g.isActiveAndEnabled || g.rectTransform == null) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, point, null)) continue;
                if (!InsideMasks(g.transform, point)) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    module = this,
                    depth = i,
                    index = resultAppendList.Count,
                    screenPosition = point
                });
            }
        }

        private bool InsideMasks(Transform t, Vector2 point)
        {
            for (; t != null; t = t == transform ? null : t.parent)
            {
                Mask m = t.GetComponent<Mask>();
                if (m != null && m.isActiveAndEnabled && m.rectTransform != null
                    && !RectTransformUtility.RectangleContainsScreenPoint(m.rectTransform, point, null)) return false;
            }
            return true;
        }
    }
}
