/*
 * Finds where a child's pivot lies inside a ScrollRect's content rectangle, as a 0 to 1 fraction
 * on each axis. It reads both rectangles' world corners and divides the pivot's offset from the
 * content's bottom-left corner by the content's size. When resetTransform is set, it zeroes the
 * ScrollRect's and the child's rotations while measuring, so the corners are axis-aligned, and
 * then restores them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static extension methods for dealing with the uGUI system in Unity
/// </summary>
public static class CanvasExtension
{
    public static Vector2 GetNormalizedChildPos(this ScrollRect scrollRect, RectTransform child, bool resetTransform = false)
    {
        // Each null check logs a warning and returns Vector2.zero instead of throwing.
        if (scrollRect == null)
        {
            Debug.LogWarning("Warning - Object 'scrollRect' cannot be null!");
            return Vector2.zero;
        }
        if (child == null)
        {
            Debug.LogWarning("Warning - Object 'child' cannot be null!");
            return Vector2.zero;
        }
        if (scrollRect.content == null)
        {
            Debug.LogWarning("Warning - Object 'scrollRect.content' cannot be null!");
            return Vector2.zero;
        }

        var scrollRectTr = scrollRect.GetComponent<RectTransform>();
        Quaternion scrollRectOriginalRotation = scrollRectTr.rotation;
        Quaternion childOriginalRotation = child.rotation;

        // The rotations were saved first so that the reset can be undone after measuring.
        if (resetTransform)
        {
            scrollRectTr.rotation = Quaternion.identity;
            child.rotation = Quaternion.identity;
        }

        Vector3[] scrollRectWorldCorners = new Vector3[4];
        Vector3[] childWorldCorners = new Vector3[4];

        scrollRect.content.GetWorldCorners(scrollRectWorldCorners);
        child.GetWorldCorners(childWorldCorners);

        // GetWorldCorners puts the bottom-left corner at index 0 and the top-right at index 2. The
        // pivot's world point is corner 0 plus the child's size scaled by its pivot, and the
        // result is clamped to 0..1. For example, if the content spans x 0 to 400 and the child
        // spans 100 to 200 with pivot 0.5, x = 150 / 400 = 0.375.
        var normalizedPos = new Vector2(Mathf.Clamp01(((Vector2)childWorldCorners[0] + Vector2.Scale(childWorldCorners[2] - childWorldCorners[0], child.pivot) - (Vector2)scrollRectWorldCorners[0]).x / ((Vector2)scrollRectWorldCorners[2] - (Vector2)scrollRectWorldCorners[0]).x),
            Mathf.Clamp01(((Vector2)childWorldCorners[0] + Vector2.Scale(childWorldCorners[2] - childWorldCorners[0], child.pivot) - (Vector2)scrollRectWorldCorners[0]).y / ((Vector2)scrollRectWorldCorners[2] - (Vector2)scrollRectWorldCorners[0]).y));

        // Restoring the saved rotations leaves the hierarchy as it was before the call.
        if (resetTransform)
        {
            scrollRectTr.rotation = scrollRectOriginalRotation;
            child.rotation = childOriginalRotation;
        }

        return normalizedPos;
    }
}
