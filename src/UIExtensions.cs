/*
 * Provides scroll helpers built on TransformBoundsTo, which maps a rect's four world corners into
 * the target's local space and returns the axis-aligned box around them. The other two helpers
 * measure against the ScrollRect's viewport, or against its own RectTransform when no viewport is
 * set. They turn a distance in view units into a fraction of the scrollable range.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIExtensions
{
    /// <summary>
    /// A single buffer shared by every call and overwritten each time.
    /// </summary>
    private static Vector3[] corners = new Vector3[4];

    public static Bounds TransformBoundsTo(this RectTransform source, Transform target)
    {
        var bounds = new Bounds();
        // A null source returns an empty Bounds at the origin.
        if (source != null)
        {
            source.GetWorldCorners(corners);

            var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

            var worldToLocalMatrix = target.worldToLocalMatrix;
            for (var j = 0; j < 4; j++)
            {
                var v = worldToLocalMatrix.MultiplyPoint3x4(corners[j]);
                vMin = Vector3.Min(v, vMin);
                vMax = Vector3.Max(v, vMax);
            }

            bounds = new Bounds(vMin, Vector3.zero);
            bounds.Encapsulate(vMax);
        }

        return bounds;
    }

    public static float NormalizeScrollDistance(this ScrollRect scrollRect, int axis, float distance)
    {
        var viewport = scrollRect.viewport;
        var viewRect = viewport != null ? viewport : scrollRect.GetComponent<RectTransform>();
        var viewBounds = new Bounds(viewRect.rect.center, viewRect.rect.size);

        var content = scrollRect.content;
        var contentBounds = content != null ? TransformBoundsTo(content, viewRect) : new Bounds();

        // The scrollable range is content size minus view size on the axis; content 1000 high in a
        // 400-high view with a distance of 150 gives 150 / 600 = 0.25.
        var hiddenLength = contentBounds.size[axis] - viewBounds.size[axis];
        return distance / hiddenLength;
    }

    public static void ScrollToCenter(this ScrollRect scrollRect, RectTransform target)
    {
        var viewport = scrollRect.viewport;
        var viewRect = viewport != null ? viewport : scrollRect.GetComponent<RectTransform>();
        var viewCenter = viewRect.rect;

        var targetBounds = target.TransformBoundsTo(viewRect);
        var distance = viewCenter.center.y - targetBounds.center.y;

        // A target 150 units below the view centre gives a distance of 150; with the numbers
        // above, the position moves from 0.8 to 0.55, which scrolls down, and the clamp keeps it
        // within 0..1.
        var position = scrollRect.verticalNormalizedPosition - scrollRect.NormalizeScrollDistance(1, distance);
        scrollRect.verticalNormalizedPosition = Mathf.Clamp(position, 0, 1);
    }

}
