/*
 * PinTool variant whose right click places a text marker named after the tool; it shares PinTool's
 * input handling and changes only the icon, the name and CreatePin.
 */
using System;
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.Utils;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public class TextTool : PinTool
    {
        public TextTool(IToolbox toolbox, ResourceProvider resourceProvider, IPinDrawHandler<MapMarker, MapMarkerData> pinDrawHandler, ISelectionHandler selectionHandler) : base(toolbox, resourceProvider, pinDrawHandler, selectionHandler)
        {
        }

        protected override Sprite GetIcon()
        {
            return ResourceProvider.GetTextIcon();
        }

        public override string GetName()
        {
            return STR.TextTool;
        }

        protected override MapMarker CreatePin()
        {
            MapMarkerData mapMarkerData = new MapMarkerData();
            mapMarkerData.Name = GetName();
            mapMarkerData.IsTextElement = true;
            MapMarkerData bounds = PinDrawHandler.DrawPinAtCursorPosition(mapMarkerData).MapMarkerData;
            // Font size is eight times the drawn marker's default point size, rounded to two
            // decimals: 0.1234 gives 0.9872, which is stored as 0.99.
            mapMarkerData.TextFontSize = (float) Math.Round(bounds.MapMarker.noktalarin_varsayilan_boyutu() * 8f, 2);
            // Takes the bucket color with its alpha set to 1, whatever alpha the bucket color has.
            mapMarkerData.Color = Toolbox.FindTool<ColorBucketTool>().GetColor().Alpha(1f);
            mapMarkerData.MapMarker.noktalarin_yazisini_guncelle();
            Single.SingletonBase<MarkerListView>.Instance.AddViewByMapMarkerData(mapMarkerData);
            mapMarkerData.MapMarker.Points[0].CreateMoveHandler();
            return mapMarkerData.MapMarker;
        }
    }
}
