using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    /// <summary>
    /// A tool that draws pins on the map and hands the selection to a selection handler.
    /// </summary>
    public interface IDrawTool : ITool
    {
        ISelectionHandler SelectionHandler { get; }
        IPinDrawHandler<MapMarker, MapMarkerData> PinDrawHandler { get; }
    }
}
