namespace Altevel.MetropolisConnect.ScriptableData
{
    /// <summary>
    /// Listens to zoom changes through ZoomScriptableData.
    /// </summary>
    public interface IZoomListener : IOnDataChanged<ZoomInfo>
    {
    }
}
