using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
[AddComponentMenu("Layout/Custom Flexible Grid Layout")]
public class Custom_GridLayout : LayoutGroup {

    [Tooltip("Minimum number of columns. Layout will auto-increase up to the maximum that fits at your baseline cell width.")]
    [Min(1)]
    public int minColumns = 1;

    public Vector2 spacing = Vector2.zero;

    /// <summary> width÷height ratio for each child’s rect </summary>
    public float aspectRatio = 1f;


    private void UpdateLayout() {

        int childCount = rectChildren.Count;

        if (childCount == 0) {
            return;
        }

        // 1) Container size
        float containerW = rectTransform.rect.width;
        float containerH = rectTransform.rect.height;

        // 2) Determine how many columns fit at minimum width:
        //    Compute desired cell width from minColumns
        int baselineCols = Mathf.Max(1, minColumns);

        
        // Spacing is counted on both outer edges as well as between cells, hence columns + 1.
        float totalHSpacing = spacing.x * (baselineCols + 1)
                              + padding.left + padding.right;

        float baselineCellW = (containerW - totalHSpacing) / baselineCols;

        //    Now see if we can fit more columns without shrinking cells below baselineCellW
        int colCount = baselineCols;
        // Counting down from childCount finds the largest count whose cells are at least
        // baselineCellW wide. Since more columns only shrink cells, this normally settles on
        // baselineCols.
        for (int tryCols = childCount; tryCols >= baselineCols; tryCols--) {
            float hSpace = spacing.x * (tryCols + 1)
                           + padding.left + padding.right;
            float candidateCellW = (containerW - hSpace) / tryCols;
            if (candidateCellW >= baselineCellW) {
                colCount = tryCols;
                break;
            }
        }

        // For example, 7 children in 3 columns need 3 rows.
        int rowCount = Mathf.CeilToInt((float)childCount / colCount);

        float totalSpacingX = spacing.x * (colCount + 1);
        float totalSpacingY = spacing.y * (rowCount + 1);

        float availableW = containerW - padding.left - padding.right - totalSpacingX;
        float availableH = containerH - padding.top - padding.bottom - totalSpacingY;

        // 3) Initial size based on width
        float cellW_fit = availableW / colCount;
        float cellH_fit = availableH / rowCount;

        // 4) Enforce square (or your aspectRatio) within that width budget
        float cellW = Mathf.Min(cellW_fit, cellH_fit * aspectRatio);  // max width subject to fitting all
        float cellH = cellW / aspectRatio;


        // 5) Position each child
        for (int i = 0; i < childCount; i++) {
            RectTransform child = rectChildren[i];
            child.anchorMax = new Vector2(0, 1);
            child.anchorMin = new Vector2(0, 1);
            child.pivot= new Vector2(0, 1);

            int rowIndex = i / colCount;
            int colIndex = i % colCount;

            float xPos = padding.left + spacing.x + colIndex * (cellW + spacing.x);
            float yPos = padding.top + spacing.y + rowIndex * (cellH + spacing.y);

            child.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, xPos, cellW);
            child.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, yPos, cellH);
        }
    }

    // LayoutGroup requirements:
    public override void CalculateLayoutInputHorizontal() {
        // Running the layout here as well as in SetLayout keeps it current in the editor through
        // ExecuteAlways.
        base.CalculateLayoutInputHorizontal();
        UpdateLayout();
    }
    public override void CalculateLayoutInputVertical() {
        // We do all work horizontally
    }
    public override void SetLayoutHorizontal() => UpdateLayout();
    public override void SetLayoutVertical() => UpdateLayout();
}
