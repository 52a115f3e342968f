/*
 * Renders a schematic preview of the importer's current settings: UpdatePreview first shows the
 * matching preset's description, then rebuilds the sample map. The map step hides every image in
 * Everything and shows and colors the markers or points for the chosen Structure. It then dims
 * items by GeoFilter. Last, when TargetNode picks an existing scene or group, it switches to the
 * split view with existing-scene labels. Later steps override what earlier ones set. Colors come
 * from a palette index kept across calls, so each refresh can show different colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Imports preview controller.
/// The component does these:
///  - Ready UI elements
///  - Is a blind function that renders whichever ImportPreset provided.
/// </summary>
public class ImportPresetPreviewController : MonoBehaviour
{
    public TMP_Text TextDescription;


    public MapDataImporter importer;


    public GameObject MapImage;
    public GameObject SplitMapImage;
    public List<Image> Polygons;

    public List<Image> Markers1_Inside;
    public List<Image> Markers1_Outside;

    public List<Image> Markers2_Inside;
    public List<Image> Markers2_Outside;

    public List<Image> Points1_Inside;
    public List<Image> Points1_Outside;

    public List<Image> Points2_Inside;
    public List<Image> Points2_Outside;

    public List<Image> Legends;
    public List<TMP_Text> ScenesTexts;

    /// <summary>
    /// Master list hidden at the start of every map refresh; an image not in it keeps whatever
    /// visibility it had before.
    /// </summary>
    public List<Image> Everything;
    /// <summary>
    /// Palette cycled by GetRandomColor; it must hold at least one color, or the modulo divides by
    /// zero.
    /// </summary>
    public Color[] RandomColors;
    /// <summary>
    /// Running palette position, never reset, so colors continue from where the last preview
    /// stopped.
    /// </summary>
    int lastColorIndex;

    public void UpdatePreview()
    {
        RefreshDescription();
        RefreshResultMap();
    }

    public Color GetRandomColor()
    {
        // Post-increment then modulo wraps around the palette: with 4 colors, successive calls use
        // indices 0, 1, 2, 3, 0, 1 and so on.
        return RandomColors[lastColorIndex++ % RandomColors.Length];
    }

    void RefreshResultMap()
    {
        // Starting from everything hidden lets each case below only turn on what it shows.
        Everything.ForEach(it => it.gameObject.SetActive(false));

        // Drawn once before the switch so both point groups and their legends share the same two
        // colors; each draw also advances the palette for later per-item draws.
        var targetColor = GetRandomColor();
        var importColor = GetRandomColor();
        // Half-transparent white used to grey out items that the geo filter leaves out.
        var colorUnused = new Color(1, 1, 1, 0.5f);

        switch (importer.CurrentSettings.Structure)
        {
            case Structure.GeometriesToMarkers:
                {
                    // Union merges the four lists and drops any image listed twice, so each marker
                    // is shown once and gets its own palette color.
                    Markers1_Inside
                    .Union(Markers1_Outside)
                    .Union(Markers2_Inside)
                    .Union(Markers2_Outside)
                    .ToList()
                    .ForEach(it =>
                    {
                        it.gameObject.SetActive(true);
                        it.color = GetRandomColor();
                    });

                    // Legends are shown or hidden through their parent objects, not the Image
                    // itself.
                    Legends.ForEach(it => it.transform.parent.gameObject.SetActive(false));

                    MapImage.SetActive(true);
                    SplitMapImage.SetActive(false);
                }
                break;

            case Structure.FilesToMarkerGroups:
                {
                    Points1_Inside.Union(Points1_Outside).ToList().ForEach(it =>
                    {
                        it.gameObject.SetActive(true);
                        it.color = targetColor;
                    });

                    Points2_Inside.Union(Points2_Outside).ToList().ForEach(it =>
                    {
                        it.gameObject.SetActive(true);
                        it.color = importColor;
                    });

                    // Needs at least two legends: index 0 carries the target color and index 1 the
                    // import color.
                    Legends[0].color = targetColor;
                    Legends[1].color = importColor;
                    Legends.ForEach(it => it.transform.parent.gameObject.SetActive(true));

                    MapImage.SetActive(true);
                    SplitMapImage.SetActive(false);
                }
                break;

            case Structure.GeometriesToMarkerGroup:
                {
                    // All four point lists share targetColor here, unlike FilesToMarkerGroups,
                    // which splits them into two colors.
                    Points1_Inside
                    .Union(Points1_Outside)
                    .Union(Points2_Inside)
                    .Union(Points2_Outside)
                    .ToList()
                    .ForEach(it =>
                    {
                        it.gameObject.SetActive(true);
                        it.color = targetColor;
                    });

                    Legends.ForEach(it => it.transform.parent.gameObject.SetActive(false));

                    MapImage.SetActive(true);
                    SplitMapImage.SetActive(false);
                }
                break;

            case Structure.GeometriesToScenes:
            case Structure.GeometriesToGroups:
                {
                    // Only the first inside marker of each set is shown; First throws if either
                    // list is empty.
                    var a = Markers1_Inside.First();
                    a.gameObject.SetActive(true);
                    a.color = GetRandomColor();

                    var b = Markers2_Inside.First();
                    b.gameObject.SetActive(true);
                    b.color = GetRandomColor();

                    Legends.ForEach(it => it.transform.parent.gameObject.SetActive(false));
                    // Scene labels start as the new-scene text; the TargetNode switch below may
                    // replace it.
                    ScenesTexts.ForEach(it => it.text = STR.NewScene);

                    MapImage.SetActive(false);
                    SplitMapImage.SetActive(true);
                }
                break;

            case Structure.FilesToScenes:
            case Structure.FilesToGroups:
                {
                    // Same two-color point and legend layout as FilesToMarkerGroups, but drawn on
                    // the split map.
                    Points1_Inside.Union(Points1_Outside).ToList().ForEach(it =>
                    {
                        it.gameObject.SetActive(true);
                        it.color = targetColor;
                    });

                    Points2_Inside.Union(Points2_Outside).ToList().ForEach(it =>
                    {
                        it.gameObject.SetActive(true);
                        it.color = importColor;
                    });

                    Legends[0].color = targetColor;
                    Legends[1].color = importColor;
                    Legends.ForEach(it => it.transform.parent.gameObject.SetActive(true));
                    ScenesTexts.ForEach(it => it.text = STR.NewScene);

                    MapImage.SetActive(false);
                    SplitMapImage.SetActive(true);
                }
                break;

            default:
                break;
        }

        // Runs after the structure switch, so its dimming overwrites colors set above; it changes
        // colors but not visibility, so only items already shown appear dimmed.
        switch (importer.CurrentSettings.GeoFilter)
        {
            case GeoFilter.None:
                {
                    Polygons.ForEach(it => it.gameObject.SetActive(false));
                }
                break;

            case GeoFilter.ActivePolygons:
                {
                    Polygons.ForEach(it =>
                    {
                        it.gameObject.SetActive(true);
                        it.color = CONST.Color_ConnectBlue;
                        // Each polygon needs an Outline component for this access to succeed.
                        it.GetComponent<Outline>().effectColor = colorUnused;
                    });

                    // Only outside items are dimmed, so items inside the active polygons keep
                    // their colors.
                    Markers1_Outside.ForEach(it => it.color = colorUnused);

                    Points1_Outside.ForEach(it => it.color = colorUnused);

                    Markers2_Outside.ForEach(it => it.color = colorUnused);

                    Points2_Outside.ForEach(it => it.color = colorUnused);
                }
                break;

            case GeoFilter.SelectedPolygons:
                {
                    Polygons.ForEach(it => it.gameObject.SetActive(true));
                    // Polygon 0 gets the unused styling with a nearly transparent outline, and
                    // polygon 1 the highlight blue; the list needs at least two entries.
                    Polygons.ElementAt(0).color = colorUnused.Alpha(0.2f);
                    Polygons.ElementAt(0).GetComponent<Outline>().effectColor = new Color(1, 1, 1, 0.1f);
                    Polygons.ElementAt(1).color = CONST.Color_ConnectBlue;

                    // Unlike ActivePolygons, set 1's inside items are dimmed too, so only set 2's
                    // inside items stay colored.
                    Markers1_Inside.ForEach(it => it.color = colorUnused);
                    Markers1_Outside.ForEach(it => it.color = colorUnused);

                    Markers2_Outside.ForEach(it => it.color = colorUnused);

                    Points1_Inside.ForEach(it => it.color = colorUnused);
                    Points1_Outside.ForEach(it => it.color = colorUnused);

                    Points2_Outside.ForEach(it => it.color = colorUnused);
                }
                break;

            default:
                break;
        }

        // Applied last, so an existing target overrides the scene labels and map choice from the
        // structure switch; other TargetNode values leave those as they were.
        switch (importer.CurrentSettings.TargetNode)
        {
            case TargetNode.SelectedScene:
            case TargetNode.SelectedGroup:
                {
                    ScenesTexts.ForEach(it => it.text = STR.ExistingScene);

                    MapImage.SetActive(false);
                    SplitMapImage.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Searches MultiplyPresets when a geo filter is set and AddPresets otherwise, and shows the
    /// first preset equal to the current settings. If none matches, it falls back to the
    /// no-description text.
    /// </summary>
    void RefreshDescription()
    {
        if (importer.CurrentSettings.GeoFilter != GeoFilter.None)
        {
            foreach (var preset in importer.MultiplyPresets)
            {
                if (preset.Equals(importer.CurrentSettings))
                {
                    // The language is read from the init config at each match: Description when
                    // IsTurkish is set, Description_EN otherwise.
                    TextDescription.text = STR.ProcessSummary + (Tools.GetInitConfig().IsTurkish ? preset.Description : preset.Description_EN);
                    return;
                }
            }
        }
        else
        {
            foreach (var preset in importer.AddPresets)
            {
                if (preset.Equals(importer.CurrentSettings))
                {
                    TextDescription.text = STR.ProcessSummary + (Tools.GetInitConfig().IsTurkish ? preset.Description : preset.Description_EN);
                    return;
                }
            }
        }

        TextDescription.text = STR.NoDescription;
    }
}
