/*
 * Serializable map icon: a name, a category and a 2D coordinate.
 */
using System;
using UnityEngine;

[Serializable]
public class MapIconData
{
    public string Name;
    public string Category;
    public Vector2 Coordinate;
}
