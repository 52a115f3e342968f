/*
 * Represents one drawn map marker in the scene. Initialize binds its MapMarkerData and registers
 * non-POI markers with the editor or presentation map module. AddPoint and DeleteLastPoint grow or
 * shrink the chain of points and line segments while drawing. FinishMapMarkerDraw then gives the
 * drawing its final look, builds the polygon mesh and saves through the active scene. Coordinates
 * are kept in the local space of the map streamer's origin, taking the x and z of each point. The
 * color, text, image and shape methods push changes to the points, segments and fill, and refresh
 * the marker's list box when one exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

/// <summary>
/// Harita iÅŸaretleyici ile ilgili iÅŸlemleri tutan sÄ±nÄ±f
/// </summary>
public class MapMarker : OtomatikBoyut, ISelectable
{
    /// <summary>
    /// BÃ¶lge mesh nesnesi
    /// </summary>
    public MeshRenderer bolge_mesh;

    /// <summary>
    /// Ã‡erÃ§eve Ã§izgi nesnesi
    /// </summary>
    public LineRenderer outlineRenderer;

    /// <summary>
    /// Harita veri referansÄ±
    /// </summary>
    [SerializeField]
    public MapMarkerData mapMarker = new MapMarkerData();

    /// <summary>
    /// Noktalar
    /// </summary>
    public List<Nokta> Points = new List<Nokta>();

    /// <summary>
    /// Line segments between consecutive points: paths[i] joins Points[i] and Points[i+1], so while
    /// drawing it holds one entry fewer than Points.
    /// </summary>
    private List<CizgiBase> paths = new List<CizgiBase>();

    public MapMarker ParentMarker;

    public List<MapMarker> MarkersOnPath = new List<MapMarker>();

    public CizgiBase cizgiTaslagi;
    public CizgiBase sunumCizgiTaslagi;

    /// <summary>
    /// Set in Initialize to the editor or presentation line prefab; AddPoint instantiates it, so
    /// Initialize must run before any second point is added.
    /// </summary>
    private CizgiBase selectedPathPrefab;

    public MapMarkerData MapMarkerData
    {
        get
        {
            return mapMarker;
        }
        set
        {
            mapMarker = value;
            // Keeps the data's back-reference to this marker in step with every assignment.
            mapMarker.MapMarker = this;
        }
    }

    #region Names

    /// <summary>
    /// Needs at least one point, since it reads Points[0]. Text, shape and image elements never
    /// show a name, and neither does a marker whose first point is hidden or being dragged, or
    /// whose name is empty.
    /// </summary>
    public bool IsNameVisible()
    {
        return
            !MapMarkerData.IsTextElement &&
            !MapMarkerData.IsShapeElement &&
            !MapMarkerData.IsImageElement &&
            Points[0].IsVisible() &&
            !Points[0].IsDragging && 
            !string.IsNullOrEmpty(MapMarkerData.Name);
    }

    #endregion

    #region Marker

    /// <summary>
    /// HaritayÄ± oluÅŸturur.
    /// </summary>
    /// <param name="existingMapMarker">Merker Verisi</param>
    public MapMarker Initialize(MapMarkerData existingMapMarker)
    {
        selectedPathPrefab = Static.IsEditor ? cizgiTaslagi : sunumCizgiTaslagi;
        MapMarkerData = existingMapMarker;
        MapMarkerData.MapMarker = this;

        // POI markers are not put in the module's SpawnedMapMarkers list; Delete skips them the
        // same way.
        if (existingMapMarker.MarkerType != MarkerType.POI)
        {
            if (Static.IsEditor)
                SingletonBase<EditorHaritaModulu>.Instance.SpawnedMapMarkers.Add(this);
            else
                SingletonBase<SunumHaritaModulu>.Instance.SpawnedMapMarkers.Add(this);
        }

        return this;
    }

    /// <summary>
    /// Bu markerÄ± kaldÄ±rÄ±r.
    /// </summary>

    public void Delete()
    {
        if (MapMarkerData.MarkerType != MarkerType.POI)
        {
            if (Static.IsEditor)
                SingletonBase<EditorHaritaModulu>.Instance.SpawnedMapMarkers.Remove(this);
            else
                SingletonBase<SunumHaritaModulu>.Instance.SpawnedMapMarkers.Remove(this);
        }

        Remove();
    }

    public void Remove()
    {
        // Deactivating first hides the object at once, because Destroy only takes effect at the
        // end of the frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
    #endregion

    #region Path/Rota

    /// <summary>
    /// Ã‡izgisel iÅŸaretÃ§iye yeni nokta ekleyip yol Ã§izgisi ekler
    /// </summary>
    /// <param name="point">Eklenecek Nokta</param>
    public void AddPoint(Nokta point)
    {
        Points.Add(point);
        if (Points.Count > 1)
        {
            // A segment is only made from the second point on; it runs from the previous point to
            // the new one, both converted into the origin's local space.
            var yeniCizgi = Instantiate(selectedPathPrefab, transform);

            yeniCizgi.UpdateLine(Altevel.MapStreamer.Instance.Origin.InverseTransformPoint(Points[Points.Count - 2].transform.position), Altevel.MapStreamer.Instance.Origin.InverseTransformPoint(point.transform.position), MapMarkerData);

            paths.Add(yeniCizgi);
        }
    }

    /// <summary>
    /// Ã‡izgisel iÅŸaretÃ§ideki son noktayÄ± siler. Noktalar kalmamÄ±ÅŸ ise nesneyi siler. Ã‡izgi kÄ±smÄ±nÄ± gÃ¼nceller.
    /// </summary>
    /// <returns>Ä°ÅŸaretÃ§i hala var olabiliyorsa 'true', var olmuyorsa 'false' dÃ¶ner.</returns>
    public bool DeleteLastPoint()
    {
        int pointsCount = Points.Count;

        if (pointsCount > 0)
        {
            int lastPointIndex = pointsCount - 1;

            Destroy(Points[lastPointIndex].gameObject);
            Points.RemoveAt(lastPointIndex);

            // Each removed point after the first also drops the segment leading to it: with three
            // points the last index is 2, so point 2 and paths[1] go.
            if (pointsCount > 1)
            {
                Destroy(paths[lastPointIndex - 1].gameObject);
                paths.RemoveAt(lastPointIndex - 1);
            }

            // Removing the only point destroys the whole marker and returns false; with no points
            // at all nothing changes and true is returned.
            if (Points.Count == 0)
            {
                Destroy(gameObject);
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// Harita Ä°ÅŸaretleyiciyi geÃ§erli durumuylayla kaydeder.
    /// </summary>
    /// <param name="isNew">Yeni mi</param>
    public void Save(bool isNew)
    {
        // A path point saves its parent path without adding it, so the parent rebuilds its
        // PathPoints, and then goes on to save its own data.
        if (MapMarkerData.MarkerType == MarkerType.PathPoint)
        {
            if (ParentMarker != null)
                ParentMarker.Save(false);
        }
        else if (MapMarkerData.MarkerType == MarkerType.Path)
        {
            // The stored path points follow the order of MarkersOnPath.
            MapMarkerData.PathPoints = MarkersOnPath.ConvertAll(it => it.MapMarkerData.ConvertToPathPoint());
        }

        // New markers are added to the active scene's marker list; existing ones only refresh
        // their list box if its object is active. Both branches need SceneListView.ActiveScene to
        // be set.
        if (isNew)
            SceneListView.ActiveScene.AddMapMarkers(MapMarkerData);
        else
        {
            if(MapMarkerData.MapMarkerBox != null && MapMarkerData.MapMarkerBox.gameObject != null && MapMarkerData.MapMarkerBox.gameObject.activeSelf)
                MapMarkerData.MapMarkerBox.UpdateView();
        }
            

        SceneListView.ActiveScene.Save();
    }

    public List<Vector2> PointsToCoordinates()
    {
        List<Vector2> vertices = new List<Vector2>();

        foreach (var item in Points)
        {
            Vector3 tempPoint = Altevel.MapStreamer.Instance.Origin.InverseTransformPoint(item.transform.position);
            // Only the local x and z are kept, so each coordinate's y holds the local z.
            vertices.Add(new Vector2(tempPoint.x, tempPoint.z));
        }

        return vertices;
    }

    #endregion

    /// <summary>
    /// Sonlanan iÅŸaretÃ§inin Ã§izimi sonÃ§landÄ±racak gÃ¶rselliÄŸi ayarlar.
    /// </summary>
    /// <param name="kaydet">Ä°ÅŸaretÃ§iyi kaydetsin mi?</param>
    /// <param name="ekle">Ä°ÅŸaretÃ§inin kaydÄ± eklenecek mi?</param>
    public MapMarker FinishMapMarkerDraw(bool kaydet = true, bool ekle = true)
    {
        // Coordinates already present, such as loaded ones, are kept; only a null or empty list is
        // rebuilt from the points.
        if (MapMarkerData.Coordinates == null || MapMarkerData.Coordinates.Count == 0)
            MapMarkerData.Coordinates = PointsToCoordinates();

        Points.ForEach(it => it.gorselDegistir(MapMarkerData.MarkerType));
        noktalarin_rengini_degistir(MapMarkerData.Color);

        switch (MapMarkerData.MarkerType)
        {
            case MarkerType.Path:
                // In the editor only the first and last points of a path stay active.
                if (Static.IsEditor)
                {
                    for (int i = 1; i < Points.Count - 1; i++)
                        Points[i].gameObject.SetActive(false);
                }
                cizgi_rengi_degistir(MapMarkerData.Color);
                break;
            case MarkerType.Polygon:
                // DrawMesh runs before the points are destroyed because it reads the coordinates
                // and the height of Points[0].
                DrawMesh();
                paths.ForEach(it => Destroy(it.gameObject));
                paths.Clear();

                // In the editor the first point stays as the handle of the polygon; in
                // presentation it is destroyed too, so no point is kept.
                int firstI = Static.IsEditor ? 1 : 0;
                for (int i = firstI; i < Points.Count; i++)
                {
                    Points[i].gameObject.SetActive(false);
                    Destroy(Points[i].gameObject);
                }
                Points = firstI == 1 ? new List<Nokta>() { Points[0] } : new List<Nokta>();
                break;
            case MarkerType.PathPoint:
                // Path points take the color of their parent path, replacing the marker's own
                // color set above.
                noktalarin_rengini_degistir(MapMarkerData.ParentMapMarker.MapMarkerData.Color);
                break;
            case MarkerType.POI:
                break;
        }
        
        if (kaydet)
            Save(ekle);
        // In the editor every finished drawing puts the map module back in the state for starting
        // a new marker.
        if(Static.IsEditor)
            SingletonBase<EditorHaritaModulu>.Instance.SetDrawStatus(MapStatus.ReadyForNewMarker);
        return this;
    }

    #region Update UI

    public void adi_guncelle()
    {
        noktalarin_yazisini_guncelle();
    }

    /// <summary>
    /// Ä°ÅŸaretÃ§iyi seÃ§ili konuma getirir.
    /// </summary>
    /// <param name="isSelected">SeÃ§ili olsun mu?</param>
    public void SetSelected(bool isSelected)
    {
        Points.ForEach(it => it.SetSelected(isSelected));
        paths.ForEach(it => it.sec_birak(isSelected));
    }

    /// <summary>
    /// Ä°ÅŸaretÃ§iye tanÄ±mlanmÄ±ÅŸ renge gÃ¶re tÃ¼m noktalarÄ±n ve Ã§izgilerin rengini deÄŸiÅŸtirir
    /// </summary>
    public void rengi_guncelle()
    {
        // POI markers keep their colors, but their list box is still refreshed.
        if (MapMarkerData.MarkerType != MarkerType.POI)
        {
            noktalarin_rengini_degistir(MapMarkerData.Color);
            cizgi_rengi_degistir(MapMarkerData.Color);
            bolge_rengi_degistir(MapMarkerData.Color, MapMarkerData.OutlineColor);
        }

        if (MapMarkerData.MapMarkerBox != null)
            MapMarkerData.MapMarkerBox.UpdateView();
    }

    public void rengi_guncelle(Color mainColor, Color outlineColor)
    {
        if (MapMarkerData.MarkerType != MarkerType.POI)
        {
            noktalarin_rengini_degistir(mainColor);
            cizgi_rengi_degistir(mainColor);
            bolge_rengi_degistir(mainColor, outlineColor);
        }
    }

    private void cizgi_rengi_degistir(Color renk)
    {
        // Segments and the points of markers on this path get the color with Alpha(1) applied.
        paths.ForEach(it => it.rengiGuncelle(renk.Alpha(1)));
        MarkersOnPath.ForEach(it => it.noktalarin_rengini_degistir(renk.Alpha(1)));
    }

    public void bolge_rengi_degistir(Color fillColor, Color newOutlineColor)
    {
        // The fill goes through MinAlpha(0.3f), and a hidden marker is further passed through
        // Alpha(0.1f).
        var fillColorChanging = fillColor.MinAlpha(0.3f);
        if (!mapMarker.IsVisible)
            fillColorChanging = fillColorChanging.Alpha(0.1f);

        // Reading MeshRenderer.material gives this renderer its own material instance, so clearing
        // the texture and setting the color affect only this marker.
        bolge_mesh.material.mainTexture = null;
        bolge_mesh.material.SetColor(STR.MATERIAL_COLOR_PREFIX, fillColorChanging);
    }

    public void noktalarin_rengini_degistir(Color yeniRenk)
    {
        Points.ForEach(it =>
        {
            it.SetColor(yeniRenk);
            it.UpdateText();
        });

        if (MapMarkerData.MapMarkerBox != null)
            MapMarkerData.MapMarkerBox.UpdateView();
    }

    public void noktalarin_yazisini_guncelle()
    {
        Points.ForEach(it => it.UpdateText());

        if (MapMarkerData.MapMarkerBox != null)
            MapMarkerData.MapMarkerBox.UpdateView();
    }

    public void noktalarin_resmini_guncelle()
    {
        Points.ForEach(it => it.UpdateImage());

        if (MapMarkerData.MapMarkerBox != null)
            MapMarkerData.MapMarkerBox.UpdateView();
    }

    public void noktalarin_seklini_guncelle()
    {
        Points.ForEach(it => it.UpdateShape());

        if (MapMarkerData.MapMarkerBox != null)
            MapMarkerData.MapMarkerBox.UpdateView();
    }

    public float noktalarin_varsayilan_boyutu()
    {
        // Reads the first point, so at least one point must exist.
        return Points[0].GetDefaultTextSize();
    }
    #endregion

    #region MESH
    /// <summary>
    /// Ä°ÅŸaretÃ§inin Ã§izgisi oluÅŸturulurken o anki yÃ¶netici moda gÃ¶re Mesh Ã§izimi yapar.
    /// </summary>
    public void DrawMesh()
    {
        Vector2[] testVertices = MapMarkerData.Coordinates.ToArray();
        
        Vector3[] vertices3D = new Vector3[testVertices.Length];
        for (int i = 0; i < vertices3D.Length; i++)
        {
            // Local x and z go back onto the x and z axes, with the height taken from the world y
            // of Points[0].
            vertices3D[i] = new Vector3(testVertices[i].x, Points[0].transform.position.y, testVertices[i].y);
        }

        Vector2[] mappingValues = new Vector2[vertices3D.Length];
        for (int i = 0; i < mappingValues.Length; i++)
        {
            // UVs scale the absolute x and z by 0.001: a vertex at x -1500, z 250 gets uv (1.5,
            // 0.25).
            mappingValues[i] = new Vector2(Mathf.Abs(vertices3D[i].x), Mathf.Abs(vertices3D[i].z)) * 0.001f;

        }

        Mesh msh = new Mesh();
        msh.vertices = vertices3D;
        // Triangle indices come from the data and index the vertices in the order of Coordinates.
        msh.triangles = MapMarkerData.GetTriangles();
        msh.uv = mappingValues;

        msh.RecalculateNormals();
        msh.RecalculateBounds();
        msh.RecalculateTangents();

        (this.gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter).mesh = msh;

        // In presentation a PulseColor component receives the fill color; in the editor the fill
        // is colored directly.
        if (!Static.IsEditor)
            gameObject.AddComponent<PulseColor>().SetColor(MapMarkerData.Color, MapMarkerData.HideOutline);
        else
            bolge_rengi_degistir(MapMarkerData.Color, MapMarkerData.OutlineColor);
    }
    #endregion

    public override int GetHashCode()
    {
        // Hashing follows the data, so markers bound to the same data hash alike.
        return MapMarkerData.GetHashCode();
    }

    #region MonoBehaviour Callbacks
    private void OnDestroy()
    {
        // Points and segments are destroyed along with the marker.
        Points.ForEach(it => Destroy(it.gameObject));
        paths.ForEach(it => Destroy(it.gameObject));
    }

    public void SetVisibility(bool visible)
    {
        Points.ForEach(t => t.SetVisibility(visible));
    }

    #endregion

    public void Select()
    {
        // Selection is passed on to the data's tiklandi method.
        MapMarkerData.tiklandi();
    }
}
