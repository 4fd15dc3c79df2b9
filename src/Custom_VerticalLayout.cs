/*
 * Splits the container height into fixedCount equal slots and stacks the active children into them
 * from the top, each at the full padded width. Slot height depends only on fixedCount, so adding
 * or hiding children never resizes the others. All layout passes call the same UpdateLayout.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
[AddComponentMenu("Layout/Custom Fixed‑Count Vertical Layout")]
public class Custom_VerticalLayout : LayoutGroup {
    [Tooltip("Number of slots to reserve vertically. Child size is based on this, even if some are inactive.")]
    [Min(1)] public int fixedCount = 5;

    [Tooltip("Space in pixels between each slot.")]
    public float spacing = 0f;

    public override void CalculateLayoutInputHorizontal() {
        base.CalculateLayoutInputHorizontal();
        UpdateLayout();
    }

    public override void CalculateLayoutInputVertical() { }

    public override void SetLayoutHorizontal() => UpdateLayout();
    public override void SetLayoutVertical() => UpdateLayout();

    private void UpdateLayout() {
        // Use stored fixed count
        int slotCount = Mathf.Max(1, fixedCount);

        // Get container size
        float width = rectTransform.rect.width;
        // Only the container rect is read; the children's preferred sizes play no part.
        float height = rectTransform.rect.height;

        // Total spacing between slots
        float totalSpacing = spacing * (slotCount - 1);

        // Compute uniform slot height
        float slotHeight = (height - padding.top - padding.bottom - totalSpacing) / slotCount;

        // Full scrollview width
        float childWidth = width - padding.left - padding.right;

        // Get only active children
        var activeChildren = rectChildren.Where(rt => rt.gameObject.activeSelf).ToList();

        // Position each active child in its slot position
        for (int i = 0; i < activeChildren.Count; i++) {
            RectTransform child = activeChildren[i];

       
            // With height 500, no padding, no spacing and fixedCount 5, slotHeight is 100, so
            // child 2 starts 200 down. Children past slotCount keep the same stride below the last
            // slot.
            float yPos = padding.top + i * (slotHeight + spacing);
            float xPos = padding.left;

            // Apply anchored sizes
            child.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, yPos, slotHeight);
            // Each call anchors and sizes the child on one axis only, so the two calls together
            // set its full rect.
            child.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, xPos, childWidth);
        }
    }
}
