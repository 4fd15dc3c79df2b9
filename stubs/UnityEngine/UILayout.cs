// Stand-in for Unity's UI layout (UnityEngine.UI): layout groups place their child rects, once when
// enabled and again whenever their own size or their set of active children changes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RectOffset
    {
        public RectOffset() { }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : EventSystems.UIBehaviour
    {
        private readonly List<RectTransform> children = new List<RectTransform>();
        private string lastShape;
        private int lastFrame = -2;

        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return children; } }

        // Gathers the active child rects; the derived group lays them out.
        public virtual void CalculateLayoutInputHorizontal()
        {
            children.Clear();
            foreach (Transform t in transform)
            {
                if (t is RectTransform r && t.gameObject.activeInHierarchy) children.Add(r);
            }
        }
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        // Anchors the child to the parent's top-left corner and places it along the axis
        // (0 horizontal from the left, 1 vertical from the top).
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            rect.anchorMin = new Vector2(0f, 1f);
            rect.anchorMax = new Vector2(0f, 1f);
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }

        // Called by the engine once a frame, after LateUpdate.
        internal bool NeedsLayout()
        {
            Rect r = rectTransform == null ? default(Rect) : rectTransform.rect;
            string shape = r.width + "x" + r.height + ":" + string.Join(",", transform.Cast<Transform>()
                .Where(t => t.gameObject.activeInHierarchy).Select(t => t.GetInstanceID()));
            bool changed = shape != lastShape || lastFrame != Time.frameCount - 1;
            lastShape = shape;
            lastFrame = Time.frameCount;
            return changed;
        }
    }

    public static class LayoutUtility
    {
        // No content is measured here (text and sprites have no size), so a rect's preferred size
        // is its current size along the axis (0 width, 1 height).
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return axis == 0 ? rect.rect.width : rect.rect.height;
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            Rebuild(layoutRoot.GetComponentsInChildren<LayoutGroup>().Where(g => g.enabled).ToList());
        }

        // Inputs from the innermost group out, then placement from the outermost in, horizontal first.
        private static void Rebuild(List<LayoutGroup> groups)
        {
            List<LayoutGroup> outerFirst = groups.OrderBy(Depth).ToList();
            List<LayoutGroup> innerFirst = Enumerable.Reverse(outerFirst).ToList();
            innerFirst.ForEach(g => g.CalculateLayoutInputHorizontal());
            outerFirst.ForEach(g => g.SetLayoutHorizontal());
            innerFirst.ForEach(g => g.CalculateLayoutInputVertical());
            outerFirst.ForEach(g => g.SetLayoutVertical());
        }
        private static int Depth(Component c)
        {
            int d = 0;
            for (Transform t = c.transform.parent; t != null; t = t.parent) d++;
            return d;
        }

        // The engine's pass before drawing: groups that changed are laid out again.
        internal static void LayoutChanged()
        {
            List<LayoutGroup> groups = Object.FindObjectsOfType<LayoutGroup>().Where(g => g.enabled).ToList();
            List<LayoutGroup> changed = groups.Where(g => g.NeedsLayout()).ToList();
            if (changed.Count > 0) Rebuild(changed);
        }
    }
}
