/*
 * Places screen-space name labels over map markers, with the number of labels limited by zoom.
 * Every 15th frame, UpdateVisibleMarkerViews rebuilds the list of markers whose names are visible
 * and grows or shrinks the views to match. Every frame, view i shows the name of visible marker i
 * at the screen position of its first coordinate. Views are taken from and returned to a LeanPool
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Mathematics;
using Altevel.MetropolisConnect.Behaviours;
using Altevel.MetropolisConnect.Provider;
using Altevel.MetropolisConnect.ScriptableData;

namespace Altevel.MetropolisConnect.Marker.Utils
{
    public class MarkerNameDrawer : InstantiateBehaviour<MarkerNameView>
    {
        public int CurrentMaxViewCount { get; private set; }

        private List<MapMarkerData> _visibleMarkers        = new List<MapMarkerData>();
        private int                 _currentVisibleMarkerCount = 0;
        private float               _zoom                      = 0;
        private Camera              _camera                    = null;
        [SerializeField] private ZoomScriptableData ZoomData = null;

        /// <summary>
        /// This field is not serialized, so it stays at 1 whatever the inspector holds.
        /// HighZoomLevelViewCount is serialized and can be changed there.
        /// </summary>
        [System.NonSerialized]
        public int LowZoomLevelViewCount = 1;
        public int HighZoomLevelViewCount = 30;

        public Vector2 Offset;

        private int frames;

        void Start()
        {
            _camera = FindObjectOfType<CameraProvider>().Provide();
        }

        public void Update()
        {
            frames++;
            if (frames % 15 == 0)
            {
                _zoom = this.ZoomData.Zoom;
                UpdateVisibleMarkerViews();
            }

            // Indexing _visibleMarkers by i relies on the last update leaving no more views than
            // collected markers. Before the first update there are no views.
            for (int i = 0; i < InstantiatedObjectCount; i++)
            {
                instantiatedObjects[i].UpdateName(_visibleMarkers[i].Name);
                Vector2 _currentCord = _visibleMarkers[i].Coordinates[0];
                instantiatedObjects[i].UpdateScreenPosition(_camera, _currentCord);
            }
        }

        public void UpdateVisibleMarkerViews()
        {
            _visibleMarkers.Clear();
            _currentVisibleMarkerCount = 0;

            if (SceneListView.ActiveScene != null)
            {
                var mapMarkers = SceneListView.ActiveScene.MapData.MapMarkers;
                // The current zoom, the range 1 to 18 and the low and high view counts are passed
                // to XMath.Remap, and the result is cut to an int.
                CurrentMaxViewCount = (int)XMath.Remap(_zoom, 1f, 18f, LowZoomLevelViewCount, HighZoomLevelViewCount);

                for (int i = 0; i < mapMarkers.Count; i++)
                {
                    if (mapMarkers[i].MapMarker != null && mapMarkers[i].MapMarker.IsNameVisible())
                    {
                        _visibleMarkers.Add(mapMarkers[i]);
                        _currentVisibleMarkerCount++;

                        // Stops after collecting one more than the limit. With a limit of 5 and 8
                        // named markers, 6 are collected and the min below brings the count back
                        // to 5. With 3 named markers, the count drops to 3.
                        if (_currentVisibleMarkerCount > CurrentMaxViewCount) break;
                    }
                }
            }
            else
            {
                // With no active scene, every view goes back to the pool and the limit is left as
                // it was.
                while (InstantiatedObjectCount > 0)
                {
                    DestroyObjectAt(0);
                }
                return;
            }

            CurrentMaxViewCount = math.min(_currentVisibleMarkerCount, CurrentMaxViewCount);

            while (InstantiatedObjectCount < CurrentMaxViewCount)
            {
                CreateObject();
            }

            // Extra views are removed from the front of the list.
            while (InstantiatedObjectCount > CurrentMaxViewCount)
            {
                DestroyObjectAt(0);
            }
        }

        protected override MarkerNameView OnBuildTemplate()
        {
            return Lean.Pool.LeanPool.Spawn(Template, Content);
        }

        protected override void OnDestroyTemplate (MarkerNameView obj)
        {
            Lean.Pool.LeanPool.Despawn(obj, 0);
        }
    }
}
