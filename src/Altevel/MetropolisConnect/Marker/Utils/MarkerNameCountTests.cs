/*
 * Every frame, shows on a label how many name views MarkerNameDrawer holds and its current limit.
 * It also shows how many markers in the active scene have a map marker whose name is visible.
 * Nothing is updated while there is no active scene.
 */
using UnityEngine;
using TMPro;

namespace Altevel.MetropolisConnect.Marker.Utils
{
    public class MarkerNameCountTests : MonoBehaviour
    {
        public TMP_Text NameCountLabel = null;
        public MarkerNameDrawer NameDrawer = null;

        void Update()
        {
            if (SceneListView.ActiveScene == null) return;
            int hasNameCount = 0;
            var mapMarkers = SceneListView.ActiveScene.MapData.MapMarkers;
            for (int i = 0; i < mapMarkers.Count; i++)
            {
                if (mapMarkers[i].MapMarker != null && mapMarkers[i].MapMarker.IsNameVisible())
                {
                    hasNameCount++;
                }
            }

            NameCountLabel.text = string.Format("Names: Current:{0}/Max:{1}/Visible&HasName:{2}", NameDrawer.InstantiatedObjectCount, NameDrawer.CurrentMaxViewCount, hasNameCount);
        }
    }
}
