/*
 * Converts map markers into other shapes. A single marker becomes a path point. A marker list
 * becomes a flat array of ground-plane vertices, or a scene that wraps the list and is tagged with
 * the logged-in user's id.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;

public static class MapMarkerExtensions
{
    public static PathPointData ConvertToPathPoint(this MapMarkerData mapMarker)
    {
        var pointData = new PathPointData();
        pointData.Name = mapMarker.Name;
        // Only the first coordinate is used. A marker with no coordinates throws here on the
        // index.
        pointData.Coordinate = mapMarker.Coordinates[0];
        pointData.Icon = mapMarker.Icon;

        pointData.LeftOrRight = mapMarker.LeftOrRight;

        return pointData;
    }

    public static Vector3[] GetVertices(this List<MapMarkerData> list)
    {
        // The HashSet drops repeated points, so a position shared by two markers appears once. The
        // order of the returned array is not guaranteed.
        var vertices = new HashSet<Vector3>();

        list.ForEach(it =>
        {
            for (int i = 0; i < it.Coordinates.Count; i++)
            {
                // Map x and y become world x and z, at height 0.
                vertices.Add(new Vector3(it.Coordinates[i].x, 0, it.Coordinates[i].y));
            }
        });
    
        return vertices.ToArray();
    }

    public static SceneData ToSceneData(this List<MapMarkerData> mapMarkers, string sceneName)
    {
        var sceneData = new SceneData();
        sceneData.Name = sceneName;
        var mapData = new MapData();
        mapData.MapMarkers = mapMarkers;

        sceneData.MapData = mapData;
        // The user id is read from the stored license login data at the moment of the call.
        sceneData.UserId = ApplicationContainer.LicenseLoginData.user_id;

        return sceneData;
    }
}
