/*
 * Toggle tool that places map markers. A right click creates a pin at the cursor when the draw
 * handler allows it, and left clicks select existing objects or clear the selection the same way
 * CursorSelectionTool does. CreatePin is virtual, so ShapeTool and TextTool can place other kinds
 * of marker through the same input handling.
 */
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;
using Altevel.MetropolisConnect.Toolbox.Utils;
namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public class PinTool : BaseSelectableTool, IDrawTool
    {
        public ISelectionHandler SelectionHandler { get; }

        public IPinDrawHandler<MapMarker, MapMarkerData> PinDrawHandler { get; }
        private Vector3 lastClickPosition;

        public PinTool(IToolbox toolbox, ResourceProvider resourceProvider, IPinDrawHandler<MapMarker, MapMarkerData> pinDrawHandler, ISelectionHandler selectionHandler) : base(toolbox, resourceProvider)
        {
            PinDrawHandler = pinDrawHandler;
            SelectionHandler = selectionHandler;
        }
        
        public override string GetName()
        {
            return STR.PinTool;
        }

        protected override Sprite GetIcon()
        {
            return ResourceProvider.GetPinIcon();
        }

        public override void OnUpdate()
        {
            if (Input.GetMouseButtonDown(1))
            {
                // Skipped entirely when the handler refuses the cursor position, so OnPinCreated
                // never sees a refused spot.
                if (!PinDrawHandler.CanDrawPinAtCursorPosition()) 
                    return;
                
                MapMarker pinAtCursorPosition = CreatePin();
                PinDrawHandler.OnPinCreated(pinAtCursorPosition);
            }
            else if (Input.GetMouseButtonDown(0))
            {
                lastClickPosition = Input.mousePosition;
                Toolbox.FindTool<CursorSelectionTool>().ValidateSelection();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Same 3-pixel click threshold as CursorSelectionTool; a release farther from the
                // press is treated as a drag.
                if(Vector3.Distance(Input.mousePosition, lastClickPosition) <= 3f)
                    SelectionHandler.TryLeavingSelection();
            }
        }

        protected virtual MapMarker CreatePin()
        {
            MapMarker marker = PinDrawHandler.DrawPinAtCursorPosition();
            // Colors the new marker with the color bucket's current color; rengi_guncelle runs
            // after this assignment.
            marker.MapMarkerData.Color = Toolbox.FindTool<ColorBucketTool>().GetColor();
            marker.MapMarkerData.MapMarker.rengi_guncelle();
            Single.SingletonBase<MarkerListView>.Instance.AddViewByMapMarkerData(marker.MapMarkerData);
            return marker;
        }
    }
}
