/*
 * Zoom event asset, creatable from the Assets menu, that copies Distance and Zoom from the latest
 * ZoomInfo into public fields after its listeners have been notified.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.ScriptableData
{
    [CreateAssetMenu]
    public class ZoomScriptableData : ScriptableEventDataBase<ZoomInfo, IZoomListener>
    {
        public float Distance;
        public float Zoom;
        
        public override void OnScriptableDataChanged(ZoomInfo zoomInfo)
        {
            Distance = zoomInfo.Distance;
            Zoom = zoomInfo.Zoom;
        }
    }
}
