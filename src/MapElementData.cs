/*
 * Serializable description of one map element. The marker constructor keeps the marker data,
 * title, type, colour and zoom flag. The overlay constructor keeps a title, colour and position
 * list and fixes the type to Overlay. Any field a constructor does not set keeps its default
 * value.
 */
using DataServer;
using System;
using UnityEngine;

[Serializable]
public class MapElementData
{
    public Color Color;
    public MapMarkerData MapMarkerData;
    public XFile MediaIcon;
    public Vector3[] Positions;
    public string Title;
    public MapElementType Type;
    public bool ZoomDependent;

    public MapElementData(MapMarkerData mapMarkerData, string title, MapElementType type, Color color, bool zoomDependent = false)
    {
        MapMarkerData = mapMarkerData;
        ZoomDependent = zoomDependent;
        Color = color;
        Title = title;
        Type = type;
    }

    public MapElementData(string title, Vector3[] positions, Color color)
    {
        Title = title;
        Color = color;
        Type = MapElementType.Overlay;
        Positions = positions;
    }

    public MapElementData() { }
}
