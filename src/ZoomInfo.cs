/*
 * Serializable pairing of a distance with a zoom level.
 */
using System;

[Serializable]
public struct ZoomInfo
{
    public float Distance;
    public float Zoom;
}
