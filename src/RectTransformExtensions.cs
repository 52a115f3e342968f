using UnityEngine;

public static class RectTransformExtensions
{
    /// <summary>
    /// Left and bottom write offsetMin directly. Right and top are negated into offsetMax, so a
    /// positive value insets from that edge; for example, SetRight(10) gives offsetMax.x = -10.
    /// </summary>
    public static void SetLeft(this RectTransform rt, float left)
    {
        rt.offsetMin = new Vector2(left, rt.offsetMin.y);
    }

    public static void SetRight(this RectTransform rt, float right)
    {
        rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
    }

    public static void SetTop(this RectTransform rt, float top)
    {
        rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
    }

    public static void SetBottom(this RectTransform rt, float bottom)
    {
        rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
    }

    /// <summary>
    /// Counts how many of the rect's 4 world corners fall inside the screen rectangle. Without a
    /// camera, the world corners are treated as screen pixels, which only fits a screen-space
    /// overlay canvas.
    /// </summary>
    private static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera = null)
    {
        Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height); // Screen space bounds (assumes camera renders across the entire screen)
        Vector3[] objectCorners = new Vector3[4];
        rectTransform.GetWorldCorners(objectCorners);

        int visibleCorners = 0;
        Vector3 tempScreenSpaceCorner; // Cached
        for (var i = 0; i < objectCorners.Length; i++) // For each corner in rectTransform
        {
            if (camera != null)
            {
                tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]); // Transform world space position of corner to screen space
            }
            else
            {
                Debug.Log(rectTransform.gameObject.name + " :: " + objectCorners[i].ToString("F2"));
                tempScreenSpaceCorner = objectCorners[i];
            }

            if (screenBounds.Contains(tempScreenSpaceCorner)) // If the corner is inside the screen
                visibleCorners++;
        }
        return visibleCorners;
    }

    /// <summary>
    /// Inactive objects always count as not visible, whatever their corners.
    /// </summary>
    public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera = null)
    {
        if (rectTransform.gameObject.activeInHierarchy == false)
            return false;

        return CountCornersVisibleFrom(rectTransform, camera) == 4; // True if all 4 corners are visible
    }

    /// <summary>
    /// Determines if this RectTransform is at least partly visible from the specified camera.
    /// Works by checking if any of the RectTransform's 4 corners are inside the camera's screen space view frustrum
    /// </summary>
    public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera = null)
    {
        if (rectTransform.gameObject.activeInHierarchy == false)
            return false;

        return CountCornersVisibleFrom(rectTransform, camera) > 0; // True if any corners are visible
    }

    /// <summary>
    /// Size in pixels after canvas pixel adjustment. It needs a Canvas among the parents.
    /// </summary>
    public static Vector2 ActualSize(this RectTransform trans)
    {
        Vector3[] corners = new Vector3[4];
        trans.GetWorldCorners(corners);
        return RectTransformUtility.PixelAdjustRect(trans, trans.GetComponentInParent<Canvas>()).size;
    }

    /// <summary>
    /// Zeroes all four offsets, so the rect fills exactly the area between its anchors, and centres
    /// the pivot.
    /// </summary>
    public static void Stretch(this RectTransform t)
    {
        t.SetLeft(0);
        t.SetRight(0);
        t.SetTop(0);
        t.SetBottom(0);
        t.SetPivot(new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Moves the current offsets into the anchors as fractions of the parent size, then zeroes the
    /// offsets. The rect keeps its place but now scales with the parent. For example, offsetMin.x =
    /// 50 in a 500-wide parent adds 0.1 to anchorMin.x.
    /// </summary>
    public static void StretchWithAnchors(this RectTransform rectTrans)
    {
        var transformNew = rectTrans;
        var parentTransform = rectTrans.parent as RectTransform;
        // Needs a RectTransform parent, since the parent size is the divisor.
        if (transformNew == null || parentTransform == null) return;

        var newAnchorsMin = new Vector2(transformNew.anchorMin.x + transformNew.offsetMin.x / parentTransform.rect.width,
                                     transformNew.anchorMin.y + transformNew.offsetMin.y / parentTransform.rect.height);

        var newAnchorsMax = new Vector2(transformNew.anchorMax.x + transformNew.offsetMax.x / parentTransform.rect.width,
                                        transformNew.anchorMax.y + transformNew.offsetMax.y / parentTransform.rect.height);

        transformNew.anchorMin = newAnchorsMin;
        transformNew.anchorMax = newAnchorsMax;

        transformNew.offsetMax = transformNew.offsetMin = new Vector2(0f, 0f);

    }

    public static void ZeroOutAnchors(this RectTransform rectTransform)
    {
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.zero;
    }

    public static void SetPivot(this RectTransform t, Vector2 vector2)
    {
        t.pivot = vector2;
    }

    /// <summary>
    /// Puts both anchors on the point of the parent that the preset names (LowerLeft is 0,0). With
    /// setPivot the pivot goes to the same point; with setPosition the rect moves onto that point,
    /// otherwise it keeps its place and size in the parent.
    /// </summary>
    public static void ApplyAnchorPreset(this RectTransform t, TextAnchor preset, bool setPivot, bool setPosition)
    {
        var parent = t.parent as RectTransform;
        Vector2 parentSize = parent != null ? parent.rect.size : Vector2.zero;
        Vector2 min = new Vector2(t.anchorMin.x * parentSize.x, t.anchorMin.y * parentSize.y) + t.offsetMin;
        Vector2 max = new Vector2(t.anchorMax.x * parentSize.x, t.anchorMax.y * parentSize.y) + t.offsetMax;
        Vector2 anchor = new Vector2((int)preset % 3 * 0.5f, 1f - (int)preset / 3 * 0.5f);

        if (setPivot) t.SetPivot(anchor);
        t.anchorMin = anchor;
        t.anchorMax = anchor;
        if (setPosition)
        {
            t.sizeDelta = max - min;
            t.anchoredPosition = Vector2.zero;
        }
        else
        {
            Vector2 anchorPoint = new Vector2(anchor.x * parentSize.x, anchor.y * parentSize.y);
            t.offsetMin = min - anchorPoint;
            t.offsetMax = max - anchorPoint;
        }
    }
}
