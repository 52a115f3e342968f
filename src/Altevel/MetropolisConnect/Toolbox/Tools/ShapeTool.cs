/*
 * PinTool variant whose right click places a shape marker instead of a plain pin; it inherits the
 * input handling and changes only the icon, the name and CreatePin.
 */
using System;
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.Utils;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public class ShapeTool : PinTool
    {
        public ShapeTool(IToolbox toolbox, ResourceProvider resourceProvider, IPinDrawHandler<MapMarker, MapMarkerData> pinDrawHandler, ISelectionHandler selectionHandler) : base(toolbox, resourceProvider, pinDrawHandler, selectionHandler)
        {
        }

        protected override Sprite GetIcon()
        {
            return ResourceProvider.GetShapeIcon();
        }

        public override string GetName()
        {
            return "DEneme";
        }

        protected override MapMarker CreatePin()
        {
            MapMarkerData mapMarkerData = new MapMarkerData();
            mapMarkerData.IsShapeElement = true;
            mapMarkerData.Name = String.Empty;
            MapMarkerData markerData = PinDrawHandler.DrawPinAtCursorPosition(mapMarkerData).MapMarkerData;
            // ShapeSize is four times the drawn marker's default point size, so a default size of
            // 2 gives 8. The marker has to be drawn first, which is why drawing comes before this
            // line.
            mapMarkerData.ShapeSize = markerData.MapMarker.noktalarin_varsayilan_boyutu() * 4f;
            mapMarkerData.Color = Toolbox.FindTool<ColorBucketTool>().GetColor().Alpha(0.5f);
            mapMarkerData.ShapeId = 5;
            // Called after the size, color and ShapeId are assigned; Points[0] below needs the
            // marker to have at least one point.
            mapMarkerData.MapMarker.noktalarin_seklini_guncelle();
            Single.SingletonBase<MarkerListView>.Instance.AddViewByMapMarkerData(mapMarkerData);
            mapMarkerData.MapMarker.Points[0].CreateMoveHandler();
            return mapMarkerData.MapMarker;
        }
    }
}
