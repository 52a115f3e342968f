using System.Collections.Generic;
using Altevel.MetropolisConnect.Toolbox.Utils;
using TMPro;
using UnityEngine;

/// <summary>
/// The scene's shared assets: the canvas that holds popups and windows, cursors, icons, fonts and
/// shapes. The scene fills the fields; the icon loader and the toolbar icons are built on first use.
/// </summary>
public class RuntimeAssets : Single.SingletonBase<RuntimeAssets>
{
    [Header("Canvas")]
    public Transform GeneralCanvasTransform;

    [Header("Cursors")]
    public Texture2D LinkCursor;
    public Texture2D DragCursor;
    public Texture2D MoveCursor;

    [Header("Icons")]
    public Sprite Success;
    public Sprite ErrorIcon;
    public Sprite PlayIcon;
    public Sprite Search;
    public Sprite SpecialPage;
    public Sprite ChartIcon;
    public Sprite DownloadIcon;
    public Sprite Transparent1X1;
    public Sprite SettingsIcon;
    public Sprite SensualCaseIcon;
    public Sprite CircleOutline;
    public Sprite WifiIcon;
    public Sprite ShareIcon;
    public Sprite TRIcon;
    public Sprite EnIcon;
    public Sprite LoadingIcon;

    [Header("Marker Icons")]
    public Sprite PointIcon;
    public Sprite PathIcon;
    public Sprite PolygonIcon;
    public Sprite PathPointIcon;
    public Sprite POIIcon;
    public Sprite TextIcon;
    public Sprite ImageIcon;

    [Header("Data Source Icons")]
    public Sprite MapMarkersIcon;
    public Sprite GroupingPolygonsIcon;
    public Sprite DataTablesIcon;

    [Header("Empty Media Textures")]
    public Texture2D EmptyPicture;
    public Texture2D EmptyVideo;
    public Texture2D EmptyChart;
    public Texture2D EmptyText;
    public Texture2D EmptyTable;
    public Texture2D EmptyWebPage;

    [SerializeField] private List<TMP_FontAsset> Fonts = new List<TMP_FontAsset>();
    [SerializeField] private List<Sprite> Shapes = new List<Sprite>();

    private IconLoader iconLoader;
    private ToolbarGeneralResourceIconProvider toolbarResourceIconProvider;

    public IconLoader IconLoader
    {
        get
        {
            if (iconLoader == null)
            {
                iconLoader = new IconLoader();
            }
            return iconLoader;
        }
    }

    public ToolbarGeneralResourceIconProvider ToolbarResourceIconProvider
    {
        get
        {
            if (toolbarResourceIconProvider == null)
            {
                toolbarResourceIconProvider = new ToolbarGeneralResourceIconProvider();
            }
            return toolbarResourceIconProvider;
        }
    }

    /// <summary>
    /// The list itself, so an element's FontAssetIndex is an index into it.
    /// </summary>
    public List<TMP_FontAsset> GetFonts()
    {
        return Fonts;
    }

    /// <summary>
    /// The list itself, so a ShapeId or ShapeAssetIndex is an index into it.
    /// </summary>
    public List<Sprite> GetShapes()
    {
        return Shapes;
    }

    /// <summary>
    /// The picture a marker list row shows: a shape element its own shape or icon, other elements
    /// and markers the icon of their kind.
    /// </summary>
    public Sprite GetIconForMarker(MapMarkerData marker)
    {
        if (marker.IsTextElement) return TextIcon;
        if (marker.IsImageElement) return ImageIcon;
        if (marker.IsShapeElement)
        {
            return marker.ShapeId > -1 && marker.ShapeId < Shapes.Count ? Shapes[marker.ShapeId] : IconLoader.GetSprite(marker.IconData);
        }
        if (marker.IsGroupMarker) return IconLoader.GetSprite(marker.IconData);

        switch (marker.MarkerType)
        {
            case MarkerType.Path:
                return PathIcon;
            case MarkerType.Polygon:
                return PolygonIcon;
            case MarkerType.PathPoint:
                return PathPointIcon;
            case MarkerType.POI:
                return POIIcon;
            default:
                return PointIcon;
        }
    }

    public Sprite GetEmptySpriteForType(DataSourceType type)
    {
        switch (type)
        {
            case DataSourceType.MapMarkers:
                return MapMarkersIcon;
            case DataSourceType.GroupingPolygons:
                return GroupingPolygonsIcon;
            case DataSourceType.DataTables:
                return DataTablesIcon;
            default:
                return Transparent1X1;
        }
    }

    /// <summary>
    /// The placeholder shown for a media file that is missing or failed to load.
    /// </summary>
    public Texture GetEmptyTextureForType(MediaType type)
    {
        switch (type)
        {
            case MediaType.Video:
                return EmptyVideo;
            case MediaType.Chart:
                return EmptyChart;
            case MediaType.Text:
                return EmptyText;
            case MediaType.Table:
                return EmptyTable;
            case MediaType.WebPage:
                return EmptyWebPage;
            default:
                return EmptyPicture;
        }
    }
}
