/*
 * Draws a map marker's route or polygon outline as a main line plus a slightly wider shadow line
 * beneath it, with a pin object for each path point. Begin stores the marker data, turns its 2D
 * coordinates into flat 3D positions, builds the pins, applies colours and sets visibility. Start
 * then registers the instance in SunumHaritaModulu.CreatedCizgiSunum under an id, and OnDestroy
 * uses that id to remove it. Each frame Update scrolls the line's second material along the line;
 * when the shared marker scale ratio moves, it rescales the widths and pins and rewrites all
 * positions.
 */
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using Altevel;
using Debug = System.Diagnostics.Debug;

public class CizgiSunum : CizgiBase
{
    int id;

    /// <summary>
    /// Marker coordinates stored as (x, 0, y); filled in Begin and copied into both renderers by
    /// CreateLineUpdates.
    /// </summary>
    private List<Vector3> LinePositions = new List<Vector3>();
    public LineRenderer lineRenderer;
    public LineRenderer shadowLineRenderer;
    public MeshRenderer MeshRenderer;
    /// <summary>
    /// Width captured in Begin before any scaling; Update multiplies this base rather than the
    /// current width, so repeated rescales don't compound.
    /// </summary>
    private float baslangicKalinligi;

    [System.NonSerialized] public GameObject MeshRendererGameObject;

    /// <summary>
    /// PinList[i] belongs to pathPoints[i]; SetPaths rebuilds both together, and CalculatePositions
    /// relies on their counts matching.
    /// </summary>
    private List<GameObject> PinList = new List<GameObject>();
    private List<PathPointData> pathPoints = new List<PathPointData>();


    public MapFactory mapFactory;

    private MapMarkerData mapMarkerData;

    public GameObject HalfPinGameObject;

    public float ArrowSpeed;
    private string propertyName = "_TileOffset";

    Material lineRendererMaterial;

    /// <summary>
    /// Last scale ratio applied; starting at 0 makes Update rescale once the ratio first exceeds
    /// 0.01.
    /// </summary>
    float ratio = 0;

    private void Update()
    {
        if (lineRenderer != null)
        {
            // The offset's x becomes the line length per unit of width times 60, while z drifts by
            // ArrowSpeed per second; e.g. a TotalLength of 10 at width 2 gives x = 300.
            Vector4 vect = lineRendererMaterial.GetVector(propertyName);
            float val = ArrowSpeed * Time.deltaTime;
            lineRendererMaterial.SetVector(propertyName, new Vector4(((lineRenderer.TotalLength() / lineRenderer.widthMultiplier) * 60), vect.y, vect.z - val, vect.w));
        }

        // Positions are rewritten only when the shared ratio moves by more than 0.01, not on every
        // frame.
        if (System.Math.Abs(ratio - OtomatikBoyut.MarkerScaleRatio) > 0.01f)
        {
            ratio = OtomatikBoyut.MarkerScaleRatio;
            lineRenderer.widthMultiplier = baslangicKalinligi * OtomatikBoyut.MarkerScaleRatio;
            // The shadow is 10% wider, so its edges reach past the main line.
            shadowLineRenderer.widthMultiplier = baslangicKalinligi * OtomatikBoyut.MarkerScaleRatio * 1.1f;

            for (int i = 0; i < PinList.Count; i++)
            {
                PinList[i].transform.localScale = (OtomatikBoyut.MarkerScaleRatio * 0.6f) * Vector3.one;
            }

            // Runs after the width change because the shadow offset in CreateLineUpdates depends
            // on the new width.
            CalculatePositions();
        }
    }

    private new void OnDisable()
    {
        OtomatikBoyut.hepsi.Remove(this);
    }

    public void Begin(MapMarkerData mapMarkerDataPath, MapFactory mapFactory)
    {
        this.mapFactory = mapFactory;
        mapMarkerData = mapMarkerDataPath;
        // The base width and the scrolling material are taken here, so Begin has to run before
        // Update first uses them.
        baslangicKalinligi = lineRenderer.widthMultiplier;
        lineRendererMaterial = lineRenderer.materials[1];
        for (int i = 0; i < mapMarkerDataPath.Coordinates.Count; i++)
        {
            Vector2 ayak = mapMarkerDataPath.Coordinates[i];
            Vector3 ayak3 = new Vector3(ayak.x, 0, ayak.y);
            LinePositions.Add(ayak3);
        }

        // SetPaths needs mapFactory and SetColor needs mapMarkerData, so both calls come after the
        // assignments above.
        SetPaths(mapMarkerDataPath);

        SetColor(mapMarkerDataPath.Color, mapMarkerDataPath.OutlineColor, mapMarkerDataPath.HideOutline);

        SetVisibility(mapMarkerDataPath.IsVisible);
    }

    public override CizgiBase UpdateLine(Vector3 baslangic, Vector3 bitis, MapMarkerData mevcutGosterge)
    {
        // Only forwards a colour to rengiGuncelle, which is empty here; positions stay as they are
        // and this instance is returned.
        rengiGuncelle(mevcutGosterge != null ? mevcutGosterge.Color : SingletonBase<EditorAyarlari>.Instance.DefaultMarkerColor);
        return this;
    }

    public override void Fix(Vector3 offset)
    {
    }

    private void CalculatePositions()
    {
        // Counts are set first because SetPosition only accepts indices below positionCount.
        lineRenderer.positionCount = LinePositions.Count;
        shadowLineRenderer.positionCount = LinePositions.Count;


        CreateLineUpdates();


        for (int i = 0; i < PinList.Count; i++)
        {
            Vector2 xy = pathPoints[i].Coordinate;
            // Pins are placed in world space by adding the MapStreamer origin's x and z to each
            // path point's coordinate.
            PinList[i].transform.position = new Vector3(xy.x + MapStreamer.Instance.Origin.position.x, 0, xy.y + MapStreamer.Instance.Origin.position.z);
        }
    }

    public void CreateLineUpdates()
    {
        float boyutMultilier = lineRenderer.widthMultiplier;

        for (int i = 0; i < LinePositions.Count; i++)
        {
            Vector3 myVector3 = LinePositions[i];
            lineRenderer.SetPosition(i, new Vector3(myVector3.x, myVector3.y, myVector3.z));
            // The shadow sits a quarter of the current width lower; e.g. width 2 puts it 0.5 below
            // the main line.
            shadowLineRenderer.SetPosition(i, new Vector3(myVector3.x, myVector3.y - boyutMultilier / 4f, myVector3.z));
        }
    }

    public override void boyutuGuncelle()
    {
    }


    public void OnDestroy()
    {
        for (int i = 0; i < PinList.Count; i++)
        {
            Destroy(PinList[i]);
        }

        

        if (MeshRendererGameObject != null)
        {
            Destroy(MeshRendererGameObject);
        }

        PinList.Clear();
        // Finds the registry pair by the id saved in Start and removes it.
        SunumHaritaModulu.CreatedCizgiSunum.Remove(SunumHaritaModulu.CreatedCizgiSunum.Find(t => t.id == id));
    }

    public override void rengiGuncelle(Color renk)
    {
    }

    public override void sec_birak(bool deger)
    {
    }



    public void SetColor(Color color, bool actionLine)
    {
        if (MeshRenderer != null)
        {
            // The mesh fades to the colour over one second through DOTween, while the line colours
            // change at once.
            MeshRenderer.materials[0].DOColor(color, 1);
        }

        // Each RGB channel is lowered by 0.2 with full alpha; e.g. (0.5, 0.8, 0.4) becomes (0.3,
        // 0.6, 0.2).
        lineRenderer.materials[0].color = new Color(color.r - 0.2f, color.g - 0.2f, color.b - 0.2f, 1);

        // For paths, the second material is white on action lines and the same darkened colour
        // otherwise.
        if (mapMarkerData.MarkerType == MarkerType.Path)
        {
            if (actionLine)
            {
                lineRenderer.materials[1].color = Color.white;
            }
            else
            {
                lineRenderer.materials[1].color = new Color(color.r - 0.2f, color.g - 0.2f, color.b - 0.2f, 1);
            }
        }
    }

    public void SetColor(Color color, Color outline, bool hideOutline)
    {
        // DynamicPath decides the action-line look; for polygons, the branch below then sets
        // outline visibility and the second material's colour.
        SetColor(color, mapMarkerData.DynamicPath);
        if (mapMarkerData.MarkerType == MarkerType.Polygon)
        {
            lineRenderer.enabled = !hideOutline;
            shadowLineRenderer.enabled = !hideOutline;

            if (!hideOutline)
            {
                lineRenderer.materials[1].color = outline;

            }
        }
    }


    public override void Start()
    {
        base.Start();

        CizgiSunumMapMarkerDataPair pair =new CizgiSunumMapMarkerDataPair();
        
        pair.CizgiSunum = this;
        pair.Data = mapMarkerData;
        SunumHaritaModulu.CreatedCizgiSunum.Add(pair);
        // The new pair's id is kept so that OnDestroy can find this entry again.
        id = pair.id;
    }

    public void SetPaths(MapMarkerData mapMarkerData)
    {
        // Existing pins are destroyed before new ones are made, so repeated calls don't pile up
        // pins.
        pathPoints = mapMarkerData.PathPoints;

        for (int i = 0; i < PinList.Count; i++)
        {
            Destroy(PinList[i]);
        }

        PinList.Clear();


        for (int j = 0; j < pathPoints.Count; j++)
        {
            GameObject point = Instantiate(HalfPinGameObject, transform);
            Vector2 xy = pathPoints[j].Coordinate;
            point.transform.position = new Vector3(xy.x + MapStreamer.Instance.Origin.position.x, 0, xy.y + MapStreamer.Instance.Origin.position.z);
            point.SetActive(false);
            PinList.Add(point);

            MapElementData data;
            // LeftOrRight selects the LinePointLeft element type; otherwise LinePoint is used.
            if (pathPoints[j].LeftOrRight)
            {
                data = new MapElementData(mapMarkerData, pathPoints[j].Name,
                    MapElementType.LinePointLeft, mapMarkerData.Color, false);
            }
            else
            {
                data = new MapElementData(mapMarkerData, pathPoints[j].Name,
                    MapElementType.LinePoint, mapMarkerData.Color, false);
            }

            data.MediaIcon = data.MapMarkerData.PathPoints[j].Icon;
            // The factory gets the pin's position in the origin's local space, which
            // InverseTransformPoint recovers from the world position set above.
            mapFactory.Create(MapStreamer.Instance.Origin.InverseTransformPoint(point.transform.position), data);
        }
    }

    public void SetVisibility(bool isVisible)
    {
        // The line and shadow are always toggled. The mesh renderer is toggled only when it exists.
        if (MeshRenderer != null)
        {
            MeshRenderer.gameObject.SetActive(isVisible);
        }
        lineRenderer.gameObject.SetActive(isVisible);
        shadowLineRenderer.gameObject.SetActive(isVisible);
    }
}
