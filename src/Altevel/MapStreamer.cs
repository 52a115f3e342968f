/*
 * Streams a tiled map under the camera one zoom level at a time. Every refresh_speed frames,
 * Test_View_Change reads the camera's distance to its target and turns it into a zoom level
 * through the ratios curve. It then raycasts the viewport corners onto the map to get a tile
 * rectangle, and refills the yuklenecek_koordinatlar queue with that rectangle's tiles, nearest
 * first. Update turns at most one queued tile per frame into a MeshStreamer, which registers
 * itself in tile_matrix, and LateUpdate fades out tiles of finer zoom levels. The grid_* and
 * pure_* fields are scratch state that each refresh overwrites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Altevel;
using Altevel.MetropolisConnect.ScriptableData;

namespace Altevel
{
    public class MapStreamer : MonoBehaviour
    {
        public static MapStreamer Instance;
        public static readonly int min_zoom_level = 1;
        public static readonly int max_zoom_level = 18;

        /// <summary>
        /// Maps zoom level to (grid index to tile). Start adds an empty level for each zoom from 1
        /// to 18, and MeshStreamer.Initialize needs that level to exist before it can register.
        /// </summary>
        public Dictionary<int, Dictionary<Vector2Int, MeshStreamer>> tile_matrix = new Dictionary<int, Dictionary<Vector2Int, MeshStreamer>>();
        public int currentZoomLevel = 1;

        public bool use_online;

        public Camera tarayici_kamera;
        public MeshStreamer mesh_streamer_prefab;
        /// <summary>
        /// Tile-index bounds written by RefreshTargetGrids: the loops run x from grid_top_left.x up
        /// to, but not including, grid_top_right.x, and y from grid_bot_center.z up to, but not
        /// including, grid_top_left.z.
        /// </summary>
        public Vector3Int grid_top_left;
        public Vector3Int grid_top_right;
        public Vector3Int grid_bot_center;
        public Transform tile_transform;
        public Transform test_pini;

        /// <summary>
        /// Update checks the view when frameCount is a multiple of this, so 30 means every 30th
        /// frame; it must not be zero, because the modulo would throw.
        /// </summary>
        public int refresh_speed = 30;
        public AnimationCurve zoomToAltitude = new AnimationCurve();
        /// <summary>
        /// Maps camera distance to a zoom level, which callers round and clamp to 1..18; on mobile,
        /// Awake swaps in ratiosMobile.
        /// </summary>
        public AnimationCurve ratios;
        public AnimationCurve ratiosMobile;

        public ZoomScriptableData ZoomData;

        public Transform Origin;


        TileProviderBase activeTileProvider;
        private void Awake()
        {
            Instance = this;
            if (Static.IsMobile)
            {
                ratios = ratiosMobile;
                return;
            }
            for (int i = 0; i < ratios.length; i++)
            {
                // Swapping time and value makes zoomToAltitude the inverse curve: a ratios key at
                // distance 1000 with zoom 8 becomes a key at zoom 8 with value 1000. On mobile,
                // Awake returns before this loop, so none of these keys are added.
                Keyframe keyframe = new Keyframe(ratios.keys[i].value, ratios.keys[i].time);
                zoomToAltitude.AddKey(keyframe);
            }
        }
        void Start()
        {
            FileManager.CreateDirectory(PathOf.Maps, false);
            for (int i = min_zoom_level; i < max_zoom_level + 1; i++)
            {
                tile_matrix.Add(i, new Dictionary<Vector2Int, MeshStreamer>());
            }
            RefreshMapView();
        }

        /// <summary>
        /// Sets the colour that LateUpdate eases the camera background toward: the active scene's
        /// colour, or a fixed fallback when no scene is active.
        /// </summary>
        private void OnMapChanged()
        {
            activeTileProvider = MapsConfig.GetSceneTileProvider();

            if(SceneListView.ActiveScene != null)
            {
                activeTileProvider.BackgroundColor = SceneListView.ActiveScene.ExtraData.SceneBackgroundColor;
            }
            else
            {
                activeTileProvider.BackgroundColor = new Color(0.49f, 0.5f, 0.37f);
            }
            
        }

        /// <summary>
        /// Until one of these events fires, activeTileProvider stays null and LateUpdate leaves the
        /// background colour alone.
        /// </summary>
        void OnEnable()
        {
            EventManager.OnSceneMapTypeChanged += OnMapChanged;
            EventManager.OnSceneChanged += OnMapChanged;
            EventManager.OnSceneMapTypeChanged += ReloadTiles;
        }
        void OnDisable()
        {
            EventManager.OnSceneMapTypeChanged -= OnMapChanged;
            EventManager.OnSceneChanged -= OnMapChanged;
            EventManager.OnSceneMapTypeChanged -= ReloadTiles;
        }

        /// <summary>
        /// Returns true only when at least one selected icon lies inside the viewport rectangle; a
        /// non-positive camera distance logs a warning and returns false with an empty set.
        /// </summary>
        public bool GetMapIconsInViewport(out HashSet<MapIconData> list)
        {
            list = new HashSet<MapIconData>();
            var distance = tarayici_kamera.GetDistanceToTarget();
            if (distance > 0)
            {
                RefreshTargetPures();
                Rect view = new Rect(pure_bot_left.x, pure_bot_left.z, pure_bot_right.x - pure_bot_left.x, pure_top_right.z - pure_bot_right.z);

                foreach (MapIconData item in TileScanner.SelectedMapIcons)
                {
                    if (view.Contains(item.Coordinate))
                    {
                        list.Add(item);
                    }
                }

                if (list.Count > 0)
                {
                    return true;
                }
            }
            else
            {
                Debug.LogWarning("Unproper camera distance => " + distance.ToString());
            }

            return false;
        }

        /// <summary>
        /// Walks the same grid as RefreshMapView, but at the zoom the current distance calls for
        /// and for a given map type. Returns that zoom, or -1 when the distance is not positive,
        /// and overwrites the shared grid_* fields.
        /// </summary>
        public int GetTilesInViewport(out HashSet<TileIdentifier> list, int mapType)
        {
            list = new HashSet<TileIdentifier>();
            // This local hides the field of the same name, so the query leaves the value
            // Test_View_Change compares against untouched.
            int targetZoomLevel = currentZoomLevel;
            var distance = tarayici_kamera.GetDistanceToTarget();
            if (distance > 0)
            {
                targetZoomLevel = Mathf.RoundToInt(ratios.Evaluate(distance));
                targetZoomLevel = Mathf.Clamp(targetZoomLevel, min_zoom_level, max_zoom_level);
                RefreshTargetGrids(targetZoomLevel);
          
                // Zoom z has 2^(z-1) tiles on each side of zero: at z = 3, maxVal = 4, so x keeps
                // -4..3 and y keeps -3..4, eight per axis. y is offset by one because tile y spans
                // (y-1)*scale to y*scale in z.
                int maxVal = (int)Math.Pow(2, targetZoomLevel - 1);
                for (int x = grid_top_left.x; x < grid_top_right.x; x++)
                {
                    if (x < -maxVal || x > maxVal - 1) { continue; }
                    for (int y = grid_bot_center.z; y < grid_top_left.z; y++)
                    {
                        if (y < -maxVal + 1 || y > maxVal) { continue; }

                        TileIdentifier tile = new TileIdentifier();
                        tile.ZoomLevel = targetZoomLevel;
                        tile.Coordinates = new Vector2Int(x, y);
                        tile.MapType = mapType;
                        list.Add(tile);
                    }
                }
                return targetZoomLevel;
            }
            else
            {
                Debug.LogWarning("Unproper camera distance => " + distance.ToString());
            }
            return -1;
        }
        private float ResourceRemoveCountdown = 10f;
        /// <summary>
        /// Last zoom derived from distance; it keeps its value when the distance is not positive.
        /// </summary>
        private int targetZoomLevel = 1;
        void Update()
        {
            if (Time.frameCount % refresh_speed == 0)
            {
                Test_View_Change();
            }
            Update_Load_Tiles(false);
        }
        private void LateUpdate()
        {
            // The check below skips currentZoomLevel itself, so only finer levels are culled and
            // coarser levels stay in place.
            for (int i = currentZoomLevel; i <= max_zoom_level; i++)
            {
                if (i > currentZoomLevel && tile_matrix.ContainsKey(i))
                {
                    // At most three tiles per level are faded each frame, spreading teardown over
                    // several frames; a tile that is still loading is left for a later frame.
                    for (int j = 0; j < 3; j++)
                    {
                        Vector2Int key = tile_matrix[i].Keys.FirstOrDefault();

                        if (tile_matrix[i].ContainsKey(key))
                        {
                            if (tile_matrix[i][key].IsLoading == false)
                            {
                                tile_matrix[i][key].DestroyFaded();
                                tile_matrix[i].Remove(key);
                            }
                        }
                    }
                }
            }

            if (Static.IsEditor)
            {
                if (ResourceRemoveCountdown > 0)
                {
                    ResourceRemoveCountdown -= Time.deltaTime;
                }
                else
                {
                    ResourceRemoveCountdown = 10f;
                    Resources.UnloadUnusedAssets();
                }
            }

            if(activeTileProvider != null)
            {
                Harita.ActiveCamera.backgroundColor = Color.Lerp(Harita.ActiveCamera.backgroundColor, activeTileProvider.BackgroundColor, Time.deltaTime);
            }
        }

        public void Add_Pin(Vector3 position)
        {
            Instantiate(test_pini, position, test_pini.rotation, Instance.tile_transform);
        }

        /// <summary>
        /// The zoom changes only when the distance is positive. On a change, the queue is dropped
        /// and ZoomData is raised while currentZoomLevel still holds the old level; the view is
        /// refreshed on every call.
        /// </summary>
        public void Test_View_Change()
        {
            var distance = tarayici_kamera.GetDistanceToTarget();

            if (distance > 0)
            {
                targetZoomLevel = Mathf.RoundToInt(ratios.Evaluate(distance));
                targetZoomLevel = Mathf.Clamp(targetZoomLevel, min_zoom_level, max_zoom_level);
            }

            if (targetZoomLevel != currentZoomLevel)
            {
                yuklenecek_koordinatlar.Clear();
                ZoomData.RaiseChanged(new ZoomInfo() { Zoom = targetZoomLevel, Distance = distance });
            }

            currentZoomLevel = targetZoomLevel;
            RefreshMapView();
        }


        /// <summary>
        /// Side length of one tile at each zoom, indexed by zoom level and halving per level:
        /// Scales[1] = 65536, Scales[8] = 512, Scales[18] = 0.5.
        /// </summary>
        public static float[] Scales = { 131072, 65536, 32768, 16384, 8192, 4096, 2048, 1024, 512, 256, 128, 64, 32, 16, 8, 4, 2, 1, 0.5f, 0.25f, 0.125f, 0.0625f, 0, 3125f, 0, 15625f };
        


        /// <summary>
        /// Fades out and unregisters the tiles on every level, then requeues the current view so it
        /// is rebuilt with the new map type.
        /// </summary>
        void ReloadTiles()
        {
            for (int i = min_zoom_level; i <= max_zoom_level; i++)
            {
                MeshStreamer.DestroyZoomLevel(i);
            }

            RefreshMapView();
        }
        /// <summary>
        /// Rebuilds the queue from the viewport grid at currentZoomLevel; if no index passes the
        /// range checks, the previous queue is kept.
        /// </summary>
        void RefreshMapView()
        {
            RefreshTargetGrids(currentZoomLevel);

            List<SortableCoordinate> new_sorted = new List<SortableCoordinate>();

            int maxVal = (int)Math.Pow(2, currentZoomLevel-1);

            for (int x = grid_top_left.x; x < grid_top_right.x; x++)
            {
                if (x < -maxVal || x > maxVal - 1) { continue; }
                for (int y = grid_bot_center.z; y < grid_top_left.z; y++)
                {
                    if (y < -maxVal + 1 || y > maxVal) { continue; }
                    // The sort point is this object's local x-z position in tile units: for
                    // example, x = 1024 at zoom 8 (tile size 512) gives 2.
                    new_sorted.Add(new SortableCoordinate(new Vector2Int(x, y), new Vector2(transform.localPosition.x, transform.localPosition.z) / Scales[currentZoomLevel]));
                }
            }
            if (new_sorted.Count > 0)
            {
                new_sorted.Sort();
                yuklenecek_koordinatlar = new List<SortableCoordinate>(new_sorted);
            }
        }
        private Vector3 pure_top_left;
        private Vector3 pure_top_right;
        private Vector3 pure_bot_left;
        private Vector3 pure_bot_right;

        Transform collider_transform;

        /// <summary>
        /// A corner whose ray hits no collider keeps its previous value. The four hits are then
        /// replaced by the corners of their x-z bounding box at y = 0, so a tilted camera's
        /// trapezoid becomes an enclosing rectangle.
        /// </summary>
        private void RefreshTargetPures()
        {
            RaycastHit hit;

            if (Physics.Raycast(tarayici_kamera.ViewportPointToRay(CONST.Viewport_Top_Left), out hit))
            {
                pure_top_left = Origin.InverseTransformPoint(hit.point);
            }
            if (Physics.Raycast(tarayici_kamera.ViewportPointToRay(CONST.Viewport_Top_Right), out hit))
            {
                pure_top_right = Origin.InverseTransformPoint(hit.point);
            }
            if (Physics.Raycast(tarayici_kamera.ViewportPointToRay(CONST.Viewport_Bottom_Left), out hit))
            {
                pure_bot_left = Origin.InverseTransformPoint(hit.point);
            }
            if (Physics.Raycast(tarayici_kamera.ViewportPointToRay(CONST.Viewport_Bottom_Right), out hit))
            {
                pure_bot_right = Origin.InverseTransformPoint(hit.point);
            }

            Bounds target_bounds = GeometryUtility.CalculateBounds(new Vector3[] { pure_top_left, pure_top_right, pure_bot_right, pure_bot_left }, Matrix4x4.identity);

            pure_top_left = new Vector3(target_bounds.min.x, 0, target_bounds.max.z);
            pure_top_right = new Vector3(target_bounds.max.x, 0, target_bounds.max.z);
            pure_bot_right = new Vector3(target_bounds.max.x, 0, target_bounds.min.z);
            pure_bot_left = new Vector3(target_bounds.min.x, 0, target_bounds.min.z);

            Debug.DrawLine(Origin.TransformPoint(pure_top_left), Origin.TransformPoint(pure_top_right), Color.red, Time.deltaTime * 10, false);
            Debug.DrawLine(Origin.TransformPoint(pure_top_right), Origin.TransformPoint(pure_bot_right), Color.red, Time.deltaTime * 10, false);
            Debug.DrawLine(Origin.TransformPoint(pure_bot_right), Origin.TransformPoint(pure_bot_left), Color.red, Time.deltaTime * 10, false);
            Debug.DrawLine(Origin.TransformPoint(pure_bot_left), Origin.TransformPoint(pure_top_left), Color.red, Time.deltaTime * 10, false);
        }

        /// <summary>
        /// Example at zoom 8 (tile size 512): top-left (-700, 900) gives x = floor(-1.37) = -2 and
        /// z = ceil(1.76)+1 = 3; top-right x = 1000 gives ceil(1.95)+1 = 3; a bottom midpoint z of
        /// -300 gives floor(-0.59) = -1. The loops then visit x -2..2 and y -1..2.
        /// </summary>
        void RefreshTargetGrids(int zoomLevel)
        {
            RefreshTargetPures();

            grid_top_left = new Vector3Int(Mathf.FloorToInt(pure_top_left.x / Scales[zoomLevel]), 0, Mathf.CeilToInt(pure_top_left.z / Scales[zoomLevel]) + 1);
            grid_top_right = new Vector3Int(Mathf.CeilToInt(pure_top_right.x / Scales[zoomLevel]) + 1, 0, Mathf.CeilToInt(pure_top_right.z / Scales[zoomLevel]) + 1);

            Vector3 median = (pure_bot_left + pure_bot_right) / 2;
            grid_bot_center = new Vector3Int(Mathf.RoundToInt(median.x / Scales[zoomLevel]), 0, Mathf.FloorToInt(median.z / Scales[zoomLevel]));
        }

        /// <summary>
        /// Load queue, nearest first: RefreshMapView replaces it, a zoom change clears it, and
        /// Try_To_Show_Tile takes entries from the front.
        /// </summary>
        List<SortableCoordinate> yuklenecek_koordinatlar = new List<SortableCoordinate>();

        public void Update_Load_Tiles(bool forceLoad)
        {
            Try_To_Show_Tile(forceLoad);
        }
        /// <summary>
        /// Entries already registered at currentZoomLevel are skipped by recursing to the next one,
        /// after a reload when forceLoad is set, so one call creates at most one tile.
        /// </summary>
        void Try_To_Show_Tile(bool forceLoad)
        {
            if (yuklenecek_koordinatlar.Count > 0)
            {
                SortableCoordinate sortable = yuklenecek_koordinatlar[0];
                yuklenecek_koordinatlar.RemoveAt(0);

                Vector2Int position = new Vector2Int(sortable.cameraPosition.x, sortable.cameraPosition.y);
                if (tile_matrix.ContainsKey(currentZoomLevel) && tile_matrix[currentZoomLevel].ContainsKey(position))
                {
                    if (forceLoad)
                    {
                        tile_matrix[currentZoomLevel][position].ReloadTile();
                    }
                    Try_To_Show_Tile(forceLoad);
                    return;
                }

                // Shifts the grid so indices count from the top-left: at zoom 3 (offset 4), grid
                // (-4, 4) becomes (0, 0) and (3, -3) becomes (7, 7), with y negated.
                Vector2Int valid_osm_cordinate = new Vector2Int(position.x + (int)Math.Pow(2, currentZoomLevel - 1), -position.y + (int)Math.Pow(2, currentZoomLevel - 1));
                MeshStreamer meshStreamer = Instantiate(mesh_streamer_prefab, tile_transform, false);
                meshStreamer.Initialize(position, valid_osm_cordinate, currentZoomLevel);
            }
        }
    }
    public class SortableCoordinate : IComparable<SortableCoordinate> {

        public Vector2Int cameraPosition;
        public Vector2 localOrigin;

        public SortableCoordinate(Vector2Int camPosition, Vector2 localOrigin) {
            cameraPosition = camPosition;
            this.localOrigin = localOrigin;
        }

        public int CompareTo(SortableCoordinate other)
        {
            if (Vector2.Distance(cameraPosition, localOrigin) < Vector2.Distance(other.cameraPosition, other.localOrigin))
                return -1;
            else
                return 1;
        }
    }
    public class GPS_Coordinate
    {
        public double latitude;
        public double longitude;

        public override string ToString()
        {
            return "Lon: " + longitude + "Lat: " + latitude;
        }
    }
}
