/*
 * Lays out the active children in one row from left to right at their preferred sizes, each
 * centred on the container's vertical middle. Children at even indexes are shifted down by
 * waveOffset and those at odd indexes are shifted up, which makes the zigzag. The input pass and
 * both set passes call the same UpdateLayout, so the placement is recomputed on each of them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
[AddComponentMenu("Layout/Custom Horizontal Wavy Layout")]
public class Custom_HorizontalLayout : LayoutGroup {
    [Tooltip("Spacing between children.")]
    public float spacing = 10f;

    [Tooltip("Vertical wave offset (alternates up/down).")]
    public float waveOffset = 10f;

    public override void CalculateLayoutInputHorizontal() {
        base.CalculateLayoutInputHorizontal();
        UpdateLayout();
    }

    public override void CalculateLayoutInputVertical() { }

    public override void SetLayoutHorizontal() => UpdateLayout();
    public override void SetLayoutVertical() => UpdateLayout();

    private void UpdateLayout() {
        // Children are kept only while their own GameObject is active, and their order here sets
        // both their order in the row and their wave phase.
        var activeChildren = rectChildren
            .Where(rt => rt.gameObject.activeSelf)
            .ToList();

        if (activeChildren.Count == 0) return;

        float posX = padding.left;

        for (int i = 0; i < activeChildren.Count; i++) {
            var rt = activeChildren[i];

            rt.anchorMin = rt.anchorMax = new Vector2(0f, 0.5f);
            rt.pivot = new Vector2(0.5f, 0.5f);

            float childWidth = LayoutUtility.GetPreferredSize(rt, 0);
            float childHeight = LayoutUtility.GetPreferredSize(rt, 1);

            // Index 0 goes to -waveOffset (down), index 1 to +waveOffset (up), and so on in turn.
            float y = (i % 2 == 0 ? -1 : 1) * waveOffset;
            // The pivot is centred, so half the width is added to reach the child's middle: with
            // padding.left 5 and width 40, x is 25.
            float x = posX + childWidth * 0.5f;

            rt.anchoredPosition = new Vector2(x, y);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, childWidth);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, childHeight);

            posX += childWidth + spacing;
        }
    }
}
