/*
 * Snapshot of a RectTransform's layout values: anchors, pivot, offsets, anchored position and size
 * delta.
 */
using UnityEngine;
public struct RectPack
{
    public Vector2 anchorMin;
    public Vector2 anchorMax;
    public Vector2 pivot;
    public Vector2 offsetMin;
    public Vector2 offsetMax;
    public Vector2 anchoredPosition;
    public Vector2 sizeDelta;
}
