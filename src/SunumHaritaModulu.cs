/*
 * Draws the active scene's map content: point, path and polygon markers, their legend entries and
 * the presentation's points of interest. onRefresh removes spawned markers that the scene no
 * longer shows, hands every scene marker to LoadMarkers, and then moves the camera. LoadMarkers
 * updates drawings already present and creates the rest. Path and polygon drawings are tracked in
 * the static CreatedCizgiSunum list of data/drawing pairs, while SpawnedMapMarkers holds MapMarker
 * objects used to detect duplicates. Each LateUpdate turns the scroll wheel into marker resizing
 * and resizes up to 15 OtomatikBoyut entries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Altevel.MetropolisConnect.GroupPin;

/// <summary>
/// Pairs a marker's data with the drawing built for it. As a comparer it treats two pairs as equal
/// when their Data is equal and hashes by Data, so the two agree; a null argument makes Equals
/// false, even when both are null.
/// </summary>
public class CizgiSunumMapMarkerDataPair : IEqualityComparer<CizgiSunumMapMarkerDataPair> {
    /// <summary>
    /// Shared counter: each constructor call takes its current value for id and then increments it,
    /// so ids run 0, 1, 2 across all pairs.
    /// </summary>
    public static int Id = 0;
    public int id;
    public MapMarkerData Data;
    public CizgiSunum CizgiSunum;

    public CizgiSunumMapMarkerDataPair() {
        id = Id++;
    }

    public bool Equals(CizgiSunumMapMarkerDataPair x, CizgiSunumMapMarkerDataPair y) {
        if (x == null || y == null) return false;

        return x.Data.Equals(y.Data);
    }

    public int GetHashCode(CizgiSunumMapMarkerDataPair obj) {
        return obj.Data.GetHashCode();
    }
}

public class SunumHaritaModulu : SingletonBase<SunumHaritaModulu> {
    public bool panelMesgul = false;
    public Canvas cerceve;
    public CizgiBase cizgiTaslagi, bolgeTaslagi;
    public MapMarker MapMarkerPrefab;
    public Nokta noktaTaslagi;
    [SerializeField] private GroupPinFactory pinFactory;
    [SerializeField] private MapFactory mapFactory;
    public Transform MapMarkersContainer;
    public Material MeshRendererMaterial;
    public List<MapMarker> SpawnedMapMarkers = new List<MapMarker>();
    /// <summary>
    /// The list object is shared by all instances and never replaced, though its contents change.
    /// List.Contains on pairs uses reference equality, because the pair type implements
    /// IEqualityComparer rather than IEquatable.
    /// </summary>
    public static readonly List<CizgiSunumMapMarkerDataPair> CreatedCizgiSunum = new List<CizgiSunumMapMarkerDataPair>();

    private void Start () {
        DrawPOIs();
    }

    public override void onRefresh() {
        if (PresenterUIController.SelectionMode) return;
        if (SceneListView.ActiveScene == null) return;

        // A spawned marker is dropped when every scene marker is either hidden or unequal to its
        // data. Example: a spawned marker A, with the scene holding a hidden A and a visible B, so
        // A goes. An empty scene list makes TrueForAll true, so every spawned marker goes.
        var mapMarkersToDestroy = SpawnedMapMarkers.FindAll(t => SceneListView.ActiveScene.MapData.MapMarkers.TrueForAll(x => !x.IsVisible || !x.Equals(t.MapMarkerData)));
        this.RemoveMarkers(mapMarkersToDestroy);

        // Hidden scene markers are passed on too, so their existing drawings get their visibility
        // updated.
        this.LoadMarkers(SceneListView.ActiveScene.MapData.MapMarkers);
        HandleCameraMovement();
        OtomatikBoyut.boyutuYenile();
    }

    private void HandleCameraMovement() {
        // A zero ForcedCamera means none is set. The fallback order is: fit the scene's markers,
        // else the presentation's StartCam, else the user config's default camera, the last two
        // using the presentation's start rotation.
        if (SceneListView.ActiveScene.MapData.ForcedCamera == Vector3.zero) {
            if (SceneListView.ActiveScene.MapData.MapMarkers.Count > 0) {
                PresentCamera.Instance.MoveToMapMarkers(SceneListView.ActiveScene.MapData);
            } else if (Static.ActivePresent.StartCam != Vector3.zero) {
                PresentCamera.Instance.MoveToTarget(Static.ActivePresent.StartCam, Static.ActivePresent.Properties.StartRotation);
            } else {
                PresentCamera.Instance.MoveToTarget(Tools.GetUserConfig().DefaultStartCamera, Static.ActivePresent.Properties.StartRotation);
            }
        } else {
            PresentCamera.Instance.MoveToTarget(SceneListView.ActiveScene.MapData.ForcedCamera,
                SceneListView.ActiveScene.MapData.CameraRotation);
        }
    }

    public void RemoveMarkers(List<MapMarker> n) {
        // All group pins are destroyed on every call, whatever n holds.
        pinFactory.DestroyPins();

        foreach (var item in n) {
            // The Unity null check also skips markers that are already destroyed.
            if (item != null && item.gameObject != null) {
                item.Delete();
            }
        }

        // Pairs whose data matches a visible scene marker are kept, and every other pair's drawing
        // is destroyed. The kept list is checked by reference.
        List<CizgiSunumMapMarkerDataPair> oldCreatedCizgiSunum = new List<CizgiSunumMapMarkerDataPair>();
        foreach (var mapMarker in SceneListView.ActiveScene.MapData.MapMarkers) {
            foreach (var item in CreatedCizgiSunum) {
                if (item.Data.Equals(mapMarker) && item.Data.IsVisible) {
                    oldCreatedCizgiSunum.Add(item);
                }
            }
        }
        foreach (var item in CreatedCizgiSunum) {
            if (!oldCreatedCizgiSunum.Contains(item)) {
                Destroy(item.CizgiSunum.gameObject);
            }
        }
    }

    /// <summary>
    /// Shrinks markers by a factor of 0.7; the plus handler below grows them by 1.3.
    /// </summary>
    public void tiklandi_eksi_gosterge_boyutu() {
        OtomatikBoyut.degistir_gosterge_boyutu(0.7f);
    }

    public void tiklandi_arti_gosterge_boyutu() {
        OtomatikBoyut.degistir_gosterge_boyutu(1.3f);
    }

    public void LoadMarkers(IEnumerable<MapMarkerData> mapMarkerDataList) {
        // Each local function first looks in SpawnedMapMarkers for a marker whose data equals the
        // input; a match means the object already exists and no new one is built.
        void ParsePointMapMarkerData(MapMarkerData pointMapMarkerData) {
            var createdMapMarkerList = new List<MapMarkerData>();
            foreach (var item in SpawnedMapMarkers) {
                if (item.MapMarkerData.Equals(pointMapMarkerData)) {
                    createdMapMarkerList.Add(pointMapMarkerData);
                }
            }
            if (createdMapMarkerList.Contains(pointMapMarkerData)) return;

            if (pointMapMarkerData.IsGroupMarker) {
                // Group markers become pins, and they get a legend overlay only when
                // VisibleInLejant is set.
                pinFactory.CreateEntityFromMapMarker(pointMapMarkerData);

                if (pointMapMarkerData.IsGroupMarker && pointMapMarkerData.VisibleInLejant) {
                    // Only the first coordinate is used. Its x maps to world x and its y to world
                    // z at height 0, so (120, 45) becomes (120, 0, 45).
                    mapFactory.Create(new Vector3(pointMapMarkerData.Coordinates[0].x, 0, pointMapMarkerData.Coordinates[0].y),
                        new MapElementData(pointMapMarkerData, pointMapMarkerData.Name, MapElementType.Overlay,
                        pointMapMarkerData.Color));
                }
            } else {
                // Other points get a Nokta instance under the container and a Point element on the
                // map.
                Instantiate(noktaTaslagi, MapMarkersContainer).PresentationInitialize(pointMapMarkerData);
                mapFactory.Create(new Vector3(pointMapMarkerData.Coordinates[0].x, 0, pointMapMarkerData.Coordinates[0].y),
                        new MapElementData(pointMapMarkerData, pointMapMarkerData.Name, MapElementType.Point,
                        pointMapMarkerData.Color));
            }
        }

        void ParsePathMarkerData(MapMarkerData pathMapMarkerData) {
            var createdMapMarkerList = new List<MapMarkerData>();
            foreach (var item in SpawnedMapMarkers) {
                if (item.MapMarkerData.Equals(pathMapMarkerData)) {
                    createdMapMarkerList.Add(pathMapMarkerData);
                }
            }

            // A legend entry is added only for a marker that is both visible and shown in the
            // legend.
            if (pathMapMarkerData.IsVisible && pathMapMarkerData.VisibleInLejant) {
                mapFactory.CreateLejant(new Vector3(pathMapMarkerData.Coordinates[0].x, 0, pathMapMarkerData.Coordinates[0].y),
                                    new MapElementData(pathMapMarkerData, pathMapMarkerData.Name, MapElementType.Overlay,
                                     pathMapMarkerData.Color));
            }

            // Existing drawings for this data get their color, paths and visibility updated in
            // place before the duplicate check, so an already spawned path still picks up changes.
            for (int i = 0; i < CreatedCizgiSunum.Count; i++) {
                var item = CreatedCizgiSunum[i];
                if (item.Data.Equals(pathMapMarkerData)) {
                    item.CizgiSunum.SetColor(pathMapMarkerData.Color, pathMapMarkerData.DynamicPath);
                    
                    item.CizgiSunum.SetPaths(pathMapMarkerData);
                    item.CizgiSunum.SetVisibility(pathMapMarkerData.IsVisible);
                }
            }

            if (createdMapMarkerList.Contains(pathMapMarkerData)) return;
            
            // Otherwise a new MapMarker is placed at the container's origin, and a path drawing
            // from cizgiTaslagi is built as its child and started with the map factory.
            var instantiated = Instantiate(MapMarkerPrefab, MapMarkersContainer);
            instantiated.transform.localPosition = Vector3.zero;
            instantiated.Initialize(pathMapMarkerData);

            Instantiate(cizgiTaslagi as CizgiSunum, instantiated.transform).Begin(pathMapMarkerData, mapFactory);
        }

        void ParsePolygonMapMarkerData(MapMarkerData polygonMapMarkerData) {
            var createdMapMarkerList = new List<MapMarkerData>();
            for (int i = 0; i < SpawnedMapMarkers.Count; i++) {
                if (SpawnedMapMarkers[i].MapMarkerData.Equals(polygonMapMarkerData)) {
                    createdMapMarkerList.Add(polygonMapMarkerData);
                }
            }

            // A matching pair restyles the existing polygon and marks it as created, so no second
            // mesh is built even without a spawned MapMarker. It is restyled first by color with
            // dynamic path, then by fill, outline and outline hiding.
            for (int i = 0; i < CreatedCizgiSunum.Count; i++) {
                var item = CreatedCizgiSunum[i];
                if (item.Data.Equals(polygonMapMarkerData)) {
                    item.CizgiSunum.SetColor(polygonMapMarkerData.Color, polygonMapMarkerData.DynamicPath);
                    item.CizgiSunum.SetColor(polygonMapMarkerData.Color, polygonMapMarkerData.OutlineColor, polygonMapMarkerData.HideOutline);
                    item.CizgiSunum.SetVisibility(polygonMapMarkerData.IsVisible);
                    createdMapMarkerList.Add(polygonMapMarkerData);
                }
            }

            if (polygonMapMarkerData.IsVisible && polygonMapMarkerData.VisibleInLejant) {
                mapFactory.Create(new Vector3(polygonMapMarkerData.Coordinates[0].x, 0, polygonMapMarkerData.Coordinates[0].y),
                                    new MapElementData(polygonMapMarkerData, polygonMapMarkerData.Name, MapElementType.Overlay,
                                     polygonMapMarkerData.Color));
            }

            if (createdMapMarkerList.Contains(polygonMapMarkerData)) return;

            var go = new GameObject();
            // The new object goes on the MarkerView layer at the container's origin.
            go.layer = LayerMask.NameToLayer("MarkerView");
            go.transform.SetParent(MapMarkersContainer);
            go.transform.localPosition = Vector3.zero;

            var vectors3d = XMath.VectorsToVectors3D(polygonMapMarkerData.Coordinates.ToArray());

            Vector2[] uvs = new Vector2[vectors3d.Length];
            for (int j = 0; j < uvs.Length; j++) {
                // UVs are planar, taken from absolute x and z scaled by 0.001, so the texture
                // repeats every 1000 units; vertex (2500, 0, -1200) gets uv (2.5, 1.2).
                uvs[j] = new Vector2(Mathf.Abs(vectors3d[j].x), Mathf.Abs(vectors3d[j].z)) * 0.001f;
            }

            Mesh mesh = new Mesh();
            mesh.vertices = vectors3d;
            mesh.triangles = polygonMapMarkerData.GetTriangles();
            mesh.uv = uvs;
            // Normals are computed before tangents because the tangent calculation reads the
            // normals and UVs.
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            mesh.RecalculateTangents();

            MeshFilter mf = go.AddComponent(typeof(MeshFilter)) as MeshFilter;
            mf.mesh = mesh;
            MeshCollider Co = go.AddComponent(typeof(MeshCollider)) as MeshCollider;
            // The collider shares the drawn mesh, so raycasts hit the same shape that is rendered.
            Co.sharedMesh = mesh;

            MeshRenderer mr = go.AddComponent<MeshRenderer>();
            mr.material = MeshRendererMaterial;

            var polygonSunum = Instantiate(bolgeTaslagi as CizgiSunum, mr.transform);

            // The renderer and its object are assigned before Begin so that both are set when
            // Begin runs.
            polygonSunum.MeshRenderer = mr;
            polygonSunum.MeshRendererGameObject = go;

            polygonSunum.Begin(polygonMapMarkerData, mapFactory);

            // PulseColor is added last, with the marker's color and its outline-hiding flag.
            go.AddComponent<PulseColor>().SetColor(polygonMapMarkerData.Color, polygonMapMarkerData.HideOutline);
        }

        foreach (var item in mapMarkerDataList) {
            // Marker types other than Point, Path and Polygon are ignored.
            switch (item.MarkerType) {
                case MarkerType.Point: {
                        ParsePointMapMarkerData(item);
                    }
                    break;
                case MarkerType.Path: {
                        ParsePathMarkerData(item);
                    }
                    break;
                case MarkerType.Polygon: {
                        ParsePolygonMapMarkerData(item);
                    }
                    break;
            }
        }
    }

    public void DrawPOIs() {
        // With no active presentation nothing is drawn, and only a log message is written.
        if (Static.ActivePresent != null) {
            foreach (POIData poi in Static.ActivePresent.POIs) {
                DrawMapMarkerPOI(poi);
            }
        } else {
            Debug.Log("Veritabanı okunamadı");
        }
    }

    public void DrawMapMarkerPOI(POIData poiData) {
        var mapMarkerData = MapMarkerData.ConvertToMapMarkerData(poiData);
        // POIs become Fixed map elements in black; the last argument is the inverse of IsPrior.
        mapFactory.Create(new Vector3(poiData.Coordinate.x, 0, poiData.Coordinate.y), new MapElementData(mapMarkerData,
            poiData.Name, MapElementType.Fixed, Color.black, !poiData.IsPrior));
    }

    private void LateUpdate() {

        // Any nonzero scroll counts as a single step per frame, whatever its size: up grows
        // markers by 1.3, down shrinks them by 0.7.
        float zoomAmount = Input.mouseScrollDelta.y;
        if (zoomAmount != 0) {
            if (zoomAmount > 0) {
                tiklandi_arti_gosterge_boyutu();
            } else {
                tiklandi_eksi_gosterge_boyutu();
            }
        }
        Update_OtomatikBoyut();
    }

    /// <summary>
    /// Position in OtomatikBoyut.hepsi where the next frame's resizing resumes.
    /// </summary>
    int test_index = 0;
    private void Update_OtomatikBoyut() {
        // Spreads resizing over frames with 15 steps per frame. Each step updates one entry or, at
        // the end of the list, wraps to 0 and resets MapMarkerZone. With 20 entries, frame one
        // updates 0 to 14, and frame two updates 15 to 19, wraps, then updates 0 to 8. An empty
        // list makes all 15 steps resets.
        for (int i = 0; i < 15; i++) {
            if (OtomatikBoyut.hepsi.Count > test_index) {
                OtomatikBoyut.hepsi[test_index].boyutuGuncelle();
                test_index++;
            } else {
                test_index = 0;
                SingletonBase<MapMarkerZone>.Instance.Sifirla();
            }
        }
    }

    public MapMarker cizimBaslat(Vector3 baslangicNoktasi,
        MapMarkerData mevcutGosterge) {
        // The marker is parented keeping its world position. The start point becomes its first
        // Nokta, placed at baslangicNoktasi as a child.
        MapMarker yeni = Instantiate(MapMarkerPrefab, MapMarkersContainer, true).Initialize(mevcutGosterge);
        Nokta mouse_6000_4000 = Instantiate(noktaTaslagi, baslangicNoktasi,
            Quaternion.identity, yeni.transform).Initialize(yeni);
        yeni.AddPoint(mouse_6000_4000);
        return yeni;
    }

}
