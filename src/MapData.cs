/*
 * Holds a scene's map: its type, markers, icons and camera settings. The coroutine passes walk the
 * markers one by one and yield an extra frame whenever more than 250 ms of work pile up. GetNew
 * and GetLinked make copies whose markers are new but whose icon list is shared.
 */
using System;
using System.Linq;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapData
{
    public int MapType = -1;
    public List<MapMarkerData> MapMarkers = new List<MapMarkerData>();
    public List<MapIconData> MapIcons = new List<MapIconData>();
    public Vector3 ForcedCamera = Vector3.zero;
    public int CameraRotation;

    public void StackPolygons()
    {
        // Registers one progress step per polygon marker with XProgress.
        XProgress.AddProcess(MapMarkers.Count(it => it.MarkerType == MarkerType.Polygon));
    }

    /// <summary>
    /// Markers are copied through GetNew, while MapIcons is the same list object in both maps;
    /// GetLinked builds an identical copy.
    /// </summary>
    public MapData GetNew()
    {
        return new MapData()
        {
            MapType = MapType,
            MapMarkers = MapMarkers.ConvertAll(it => it.GetNew()),
            MapIcons = MapIcons,
            ForcedCamera = ForcedCamera,
            CameraRotation = CameraRotation
        };
    }

    public void GetXFiles(List<XFile> list)
    {
        MapMarkers.ForEach(it => it.GetXFiles(list));
    }

    public MapData GetLinked()
    {
        return new MapData()
        {
            MapType = MapType,
            MapMarkers = MapMarkers.ConvertAll(it => it.GetNew()),
            MapIcons = MapIcons,
            ForcedCamera = ForcedCamera,
            CameraRotation = CameraRotation
        };
    }

    public void ImportData()
    {
        MapMarkers.ForEach(it => it.ImportData());
    }

    public IEnumerator ImportDataCoroutine()
    {
        foreach (var marker in MapMarkers)
        {
            yield return marker.ImportDataCoroutine();
        }
    }

    /// <summary>
    /// Once the elapsed time passes 250 ms after a marker, the loop waits for the end of the frame
    /// and restarts the timer, so a long marker list is spread over several frames.
    /// </summary>
    public IEnumerator GetForPlayer()
    {
        var watch = new Stopwatch();
        watch.Start();

        foreach (var markerData in MapMarkers)
        {
            yield return markerData.GetForPlayer();

            if (watch.ElapsedMilliseconds > 250)
            {
                yield return new WaitForEndOfFrame();
                watch.Reset();
                watch.Start();
            }
        }
    }

    /// <summary>
    /// With markers, this returns a GetLinked copy holding each marker's exported form. With none,
    /// it returns this map itself, not a copy.
    /// </summary>
    public IEnumerator GetForExport(DataHolder<MapData> exportableMapDataHolder)
    {
        if (MapMarkers.Count > 0)
        {
            var exportableMarkers = new List<MapMarkerData>();
            foreach (var marker in MapMarkers)
            {
                var exportableMarkerDataHolder = new DataHolder<MapMarkerData>();
                yield return marker.GetForExport(exportableMarkerDataHolder);

                exportableMarkers.Add(exportableMarkerDataHolder.Data);
            }

            if (exportableMarkers.Count > 0)
            {
                exportableMapDataHolder.Data = GetLinked();
                exportableMapDataHolder.Data.MapMarkers = exportableMarkers;
            }
        }
        else
        {
            exportableMapDataHolder.Data = this;
        }
    }

    /// <summary>
    /// Same frame-spreading loop as GetForPlayer, calling GetForEdit on each marker.
    /// </summary>
    public IEnumerator GetForEdit()
    {
        var watch = new Stopwatch();
        watch.Start();

        foreach (var markerData in MapMarkers)
        {
            yield return markerData.GetForEdit();

            if (watch.ElapsedMilliseconds > 250)
            {
                yield return new WaitForEndOfFrame();
                watch.Reset();
                watch.Start();
            }
        }
    }

    /// <summary>
    /// Same loop again, calling GetForWeb on each marker.
    /// </summary>
    public IEnumerator GetForWeb()
    {
        var watch = new Stopwatch();
        watch.Start();

        foreach (var markerData in MapMarkers)
        {
            yield return markerData.GetForWeb();

            if (watch.ElapsedMilliseconds > 250)
            {
                yield return new WaitForEndOfFrame();
                watch.Reset();
                watch.Start();
            }
        }
    }

    /// <summary>
    /// Calls ClearTriangles on every marker; PrepareTriangles walks the markers the same way.
    /// </summary>
    public void ClearTriangles()
    {
        MapMarkers.ForEach(it => it.ClearTriangles());
    }

    public void PrepareTriangles()
    {
        MapMarkers.ForEach(it => it.PrepareTriangles());
    }
}
