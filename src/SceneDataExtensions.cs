/*
 * Adds or removes map markers on a scene. After each change it saves the scene and refreshes the
 * marker display. It also provides shallow copies of scene and group lists.
 */
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using System.Collections.Generic;

public static class SceneDataExtensions
{
    public static void AddMapMarkers(this SceneData sceneData, MapMarkerData gosterge)
    {
        gosterge.Bilesenleri_Olustur();

        // The active presentation's cached map entry is dropped before the change, so the cache is
        // not left matching the old marker set.
        MapCacheData.Get().RemoveCachedPresentationID(Static.ActivePresent.Id);
        sceneData.MapData.MapMarkers.Add(gosterge);

        // Saving runs after the list change, so the stored scene includes the new marker. The
        // display refresh follows the save.
        sceneData.Save();

        GostergeModulu.Refresh();
    }

    public static void RemoveMapMarkers(this SceneData sceneData, List<MapMarkerData> silinecek_gostergeler)
    {
        // Loops over a copy, so the caller may pass the scene's own marker list without the
        // removals breaking the enumeration.
        foreach (var gosterge in new List<MapMarkerData>(silinecek_gostergeler))
        {
            gosterge.Bilesenleri_Kaldir();
            sceneData.MapData.MapMarkers.Remove(gosterge);
        }

        sceneData.Save();

        MarkerListView.Instance.UpdateView();

        GostergeModulu.Refresh();
    }

    public static List<SceneData> GetCopy(this List<SceneData> original)
    {
        // Shallow copy: the list is new, but the SceneData items in it are shared.
        return new List<SceneData>(original);
    }

    public static List<GroupData> GetCopy(this List<GroupData> original)
    {
        return new List<GroupData>(original);
    }


}
