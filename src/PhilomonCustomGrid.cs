/*
 * Lays out UI children as a grid of equal cells that keep a fixed width-to-height ratio. Every
 * column count is tried. Cells are fitted to the padded width, then shrunk if the rows would
 * overflow the height. The count giving the largest cells wins, and children are placed row by row
 * from the top-left. All of this runs in the horizontal input pass; the other layout passes are
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Layout/Philomon Custom Grid")]
public class PhilomonCustomGrid : LayoutGroup
{
    [SerializeField] float aspectRatio = 1;
    [SerializeField] Vector2 spacing = Vector2.zero;
    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        ArrangeChildren();
    }

    public override void CalculateLayoutInputVertical() { }
    public override void SetLayoutHorizontal() { }
    public override void SetLayoutVertical() { }

    void ArrangeChildren()
    {
        int childCount = rectChildren.Count;
        if (childCount == 0)
            return;

        float parentWidth = rectTransform.rect.width - padding.left - padding.right;
        float parentHeight = rectTransform.rect.height - padding.top - padding.bottom;

        int maxColumns = 1;
        float maxWidth = 0;
        float maxHeight = 0;

        for (int columns = 1; columns <= childCount; columns++)
        {
            int rows = Mathf.CeilToInt((float)childCount / columns);
            float cellWidth = (parentWidth - spacing.x * (columns - 1)) / columns;
            float cellHeight = cellWidth / aspectRatio;

            if (rows * cellHeight + spacing.y * (rows - 1) > parentHeight)
            {
                cellHeight = (parentHeight - spacing.y * (rows - 1)) / rows;
                cellWidth = cellHeight * aspectRatio;
            }

            // Example: 4 children, a 200×200 area, ratio 1 and no spacing. 1 column gives 50 after
            // the height clamp, 2 give 100, 3 give 66.7 and 4 give 50, so 2 columns win. Because
            // the test is strict, ties keep the smaller column count.
            if (cellWidth > maxWidth && cellHeight > maxHeight)
            {
                maxWidth = cellWidth;
                maxHeight = cellHeight;
                maxColumns = columns;
            }
        }

        for (int i = 0; i < childCount; i++)
        {
            int row = i / maxColumns;
            int column = i % maxColumns;

            float x = padding.left + column * (maxWidth + spacing.x);
            float y = padding.top + row * (maxHeight + spacing.y);

            SetChildAlongAxis(rectChildren[i], 0, x, maxWidth);
            SetChildAlongAxis(rectChildren[i], 1, y, maxHeight);
        }
    }
}
