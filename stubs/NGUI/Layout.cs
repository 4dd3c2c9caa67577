// Stands in for NGUI's layout components (UIGrid, UITable, UICenterOnChild): grids and tables place
// their children, centring moves the scroll view at once.

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Places its children in fixed-size cells, line by line from the top left.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    public enum Sorting
    {
        None,
        Alphabetic
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;

    /// <summary>
    /// Cells on one line before the next begins; 0 puts all on one line.
    /// </summary>
    public int maxPerLine;

    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public OnReposition onReposition;

    /// <summary>
    /// Horizontal lines run right and stack downwards; vertical lines run down and stack to the
    /// right. Alphabetic sorting orders the children by name first.
    /// </summary>
    public void Reposition()
    {
        IEnumerable<Transform> children = NGUITools.GetChildren(transform, hideInactive);
        if (sorting == Sorting.Alphabetic)
        {
            children = children.OrderBy(c => c.name, System.StringComparer.Ordinal);
        }

        int inLine = 0;
        int line = 0;
        foreach (var child in children)
        {
            var position = arrangement == Arrangement.Horizontal
                ? new Vector2(inLine * cellWidth, -line * cellHeight)
                : new Vector2(line * cellWidth, -inLine * cellHeight);
            child.localPosition = new Vector3(position.x, position.y, child.localPosition.z);

            if (++inLine >= maxPerLine && maxPerLine > 0)
            {
                inLine = 0;
                line++;
            }
        }

        onReposition?.Invoke();
    }
}

/// <summary>
/// Places its children in rows of the given number of columns, each column as wide and each row as
/// tall as its largest child widget, with padding around every cell.
/// </summary>
public class UITable : MonoBehaviour
{
    public enum Direction
    {
        Down,
        Up
    }

    /// <summary>
    /// Children on one row; 0 puts all on one row.
    /// </summary>
    public int columns;

    public Direction direction = Direction.Down;
    public Vector2 padding;
    public bool hideInactive = true;

    public void Reposition()
    {
        var children = NGUITools.GetChildren(transform, hideInactive);
        if (children.Count == 0)
        {
            return;
        }

        var widgets = children.Select(c => c.GetComponent<UIWidget>()).ToList();
        int cols = columns > 0 ? columns : children.Count;
        var colWidths = new float[cols];
        var rowHeights = new float[(children.Count + cols - 1) / cols];
        for (var i = 0; i < children.Count; i++)
        {
            if (widgets[i] != null)
            {
                colWidths[i % cols] = Mathf.Max(colWidths[i % cols], widgets[i].width);
                rowHeights[i / cols] = Mathf.Max(rowHeights[i / cols], widgets[i].height);
            }
        }

        for (var i = 0; i < children.Count; i++)
        {
            int col = i % cols;
            int row = i / cols;
            // Left edge, and distance of the row's leading edge from the table's origin.
            float left = colWidths.Take(col).Sum() + padding.x * (2 * col + 1);
            float along = rowHeights.Take(row).Sum() + padding.y * (2 * row + 1);

            var widget = widgets[i];
            var size = widget != null ? widget.localSize : Vector2.zero;
            var pivot = widget != null ? widget.pivotOffset : new Vector2(0f, 1f);
            float y = direction == Direction.Down
                ? -along - (1f - pivot.y) * size.y
                : along + pivot.y * size.y;
            children[i].localPosition = new Vector3(left + pivot.x * size.x, y, children[i].localPosition.z);
        }
    }
}

/// <summary>
/// Centres the clip of the scroll view above it on a child.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnFinished();

    public OnFinished onFinished;

    /// <summary>
    /// Scrolls so that the target sits at the centre of the panel's clip, at once, then raises
    /// onFinished.
    /// </summary>
    public void CenterOn(Transform target)
    {
        var scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        var panel = scrollView != null ? scrollView.panel : null;
        if (target == null || panel == null)
        {
            return;
        }

        var targetLocal = panel.cachedTransform.InverseTransformPoint(target.position);
        var clipCentre = new Vector2(panel.baseClipRegion.x, panel.baseClipRegion.y) + panel.clipOffset;
        scrollView.MoveRelative(new Vector3(clipCentre.x - targetLocal.x, clipCentre.y - targetLocal.y, 0f));

        onFinished?.Invoke();
    }
}
