using System;
using UnityEngine;

/// <summary>
/// A saved copy of a RectTransform's layout, so an element can be rebuilt in the same place.
/// </summary>
[Serializable]
public class RectTransformData
{
    public Vector3 LocalPosition;
    public Vector2 Pivot;
    public Vector2 AnchorMin;
    public Vector2 AnchorMax;
    public Vector2 AnchoredPosition;
    public Vector2 SizeDelta;
    public Quaternion Rotation;
    public Vector3 Scale;

    public void PullFromTransform(RectTransform transform)
    {
        LocalPosition = transform.localPosition;
        Pivot = transform.pivot;
        AnchorMin = transform.anchorMin;
        AnchorMax = transform.anchorMax;
        AnchoredPosition = transform.anchoredPosition;
        SizeDelta = transform.sizeDelta;
        Rotation = transform.localRotation;
        Scale = transform.localScale;
    }

    /// <summary>
    /// The local position goes first, so the anchored position written after it decides x and y.
    /// </summary>
    public void PushToTransform(RectTransform transform)
    {
        transform.localPosition = LocalPosition;
        transform.anchorMin = AnchorMin;
        transform.anchorMax = AnchorMax;
        transform.pivot = Pivot;
        transform.anchoredPosition = AnchoredPosition;
        transform.sizeDelta = SizeDelta;
        transform.localRotation = Rotation;
        transform.localScale = Scale;
    }
}
