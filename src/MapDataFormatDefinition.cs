/*
 * Serializable pairing of an ImportFormat with its file extension string.
 */
using System;

[Serializable]
public struct MapDataFormatDefinition
{
    public ImportFormat ImportFormat;
    public string FileExtension;
}
