/*
 * Serializable preset pairing a target node, structure and geo filter with a preview sprite and
 * two description texts; its NonSerialized fields are not saved with the asset.
 */
using System;
using UnityEngine;

/// <summary>
/// Import preset.
/// The structure that holds each preset
/// </summary>
[Serializable]
public struct ImportPreset
{
    public TargetNode TargetNode;
    public Structure Structure;
    public GeoFilter GeoFilter;
    public Sprite ResultPreview;

    [TextArea(0, 15)] public string Description;

    [TextArea(0, 15)] public string Description_EN;

    [NonSerialized] public ContentFilterConfig ContentFilter;

    [NonSerialized] public bool UseNames;

    /// <summary>
    /// Matches on the three settings fields only, so descriptions, preview and the non-serialized
    /// fields never affect equality.
    /// </summary>
    public bool Equals(ImportPreset other)
    {
        return TargetNode == other.TargetNode && Structure == other.Structure && GeoFilter == other.GeoFilter;
    }
}
