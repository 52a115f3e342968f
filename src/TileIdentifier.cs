/*
 * Identifies one map tile by map type, zoom and centred coordinates, and converts those
 * coordinates to tile indices. It asks the custom tile provider for that map type for cache paths
 * or the tile texture. Indices and paths are computed on first use and then cached, so the public
 * fields must be set before the first call; later changes are not picked up. Equality and hashing
 * use map type, zoom and coordinates, so instances can serve as keys in sets and dictionaries.
 */
using System;
using UnityEngine;
using Altevel;
using Altevel.MetropolisConnect;

public class TileIdentifier
{
    public int ZoomLevel;
    public Vector2Int Coordinates;
    public int MapType;

    private int tileX;
    private bool xSet;

    private int tileY;
    private bool ySet;

    private string folderPath;
    private string filePath;

    public int GetTileX() 
    {
        if (!xSet)
        {
            // Shifts x by half the tile count at this zoom; zoom 3 with x=-1 gives -1+4=3. At zoom
            // 0, Math.Pow returns 0.5, which truncates to 0.
            tileX = Coordinates.x + (int)Math.Pow(2, ZoomLevel - 1);
            xSet = true;
        }

        return tileX;
    }

    public int GetTileY()
    {
        if (!ySet)
        {
            // y is negated and then shifted, so a larger y gives a smaller row; zoom 3 with y=1
            // gives -1+4=3.
            tileY = -Coordinates.y + (int)Math.Pow(2, ZoomLevel - 1);
            ySet = true;
        }

        return tileY;
    }

    public string GetFolderPath()
    {
        // An empty or null path means it has not been computed yet. The folder depends on the tile
        // resolution from the init config, the zoom and only the x index.
        if (string.IsNullOrEmpty(folderPath))
        {
            folderPath = MapsConfig.GetCustomTileProvider(MapType).GetCacheFolder(Tools.GetInitConfig().TileResolution, ZoomLevel, GetTileX());
        }

        return folderPath;
    }

    public string GetFilePath()
    {
        if (string.IsNullOrEmpty(filePath))
        {
            filePath = MapsConfig.GetCustomTileProvider(MapType).GetCacheFile(Tools.GetInitConfig().TileResolution, ZoomLevel, GetTileX(), GetTileY());
        }

        return filePath;
    }

    /// <summary>
    /// Wraps the provider callbacks so both report this identifier, which lets one handler serve
    /// many tiles.
    /// </summary>
    public void GetTileTexture2D(Action<TileIdentifier, Texture2D> OnTextureDownloaded, Action<TileIdentifier> OnTextureDownloadFailed)
    {
        MapsConfig.GetCustomTileProvider(MapType).GetTileTexture2D(Tools.GetInitConfig().TileResolution, ZoomLevel, GetTileX(), GetTileY(), t =>
        {
            OnTextureDownloaded?.Invoke(this, t);
        },
        () =>
        {
            OnTextureDownloadFailed?.Invoke(this);
        },
        true);
    }

    /// <summary>
    /// Equality compares map type, zoom and coordinates, so the same tile of two map types is kept twice.
    /// </summary>
    public override bool Equals(object obj)
    {
        if(obj is TileIdentifier)
        {
            var other = (TileIdentifier) obj;
            return MapType == other.MapType && ZoomLevel == other.ZoomLevel && Coordinates == other.Coordinates;
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Uses the fields that Equals compares.
        return (MapType * 31 + ZoomLevel) * 31 + Coordinates.GetHashCode();
    }
}
