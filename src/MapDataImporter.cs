using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Harici dosyalardan harita verisi almak için kullanılır.
/// </summary>
public class MapDataImporter : MonoBehaviour
{
    /// <summary>
    /// Anlık instance referansı
    /// </summary>
    public static MapDataImporter Instance;

    /// <summary>
    /// Anlık ayar
    /// </summary>
    public ImportPreset CurrentSettings;


    /// <summary>
    /// Anlık dosyadan ekleme preset listesi
    /// </summary>
    public List<ImportPreset> AddPresets;

    /// <summary>
    /// Anlık çarpma preset listesi
    /// </summary>
    public List<ImportPreset> MultiplyPresets;



    /// <summary>
    /// Dosyaları göz at butonu
    /// </summary>
    public Button ButtonBrowseFiles;

    /// <summary>
    /// İçe aktar butonu
    /// </summary>
    public Button ButtonImport;

    /// <summary>
    /// Dosyaları temizle butonu
    /// </summary>
    public Button ButtonClearFiles;

    /// <summary>
    /// Büyük/Küçük harf ayarı butonu
    /// </summary>
    public Button ButtonMatchCase;


    /// <summary>
    /// Önizleme kontrolcüsü
    /// </summary>
    public ImportPresetPreviewController previewController;

    /// <summary>
    /// Seçilimiş dosyaların listesi
    /// </summary>
    private List<string> selectedFiles = new List<string>();

    /// <summary>
    /// Geometri filtresi ayar listesi açılır liste bileşeni
    /// </summary>
    public TMP_Dropdown DropdownGeoFilter;

    /// <summary>
    /// Hedef düğüm ayar listesi açılır liste bileşeni
    /// </summary>
    public TMP_Dropdown DropdownTargetNode;

    /// <summary>
    /// Yapı ayar listesi açılır liste bileşeni
    /// </summary>
    public TMP_Dropdown DropdownStructure;

    /// <summary>
    /// İçerik filtresi ayar listesi açılır liste bileşeni
    /// </summary>
    public TMP_Dropdown DropdownContentFilter;

    /// <summary>
    /// İçerik filtresi ayar metin giriş bileşeni
    /// </summary>
    public TMP_InputField InputContentFilter;


    /// <summary>
    /// Seçilen dosyaları gösterme metin bileşeni
    /// </summary>
    public TMP_Text TextSelectedFiles;

    /// <summary>
    /// Açıklama metin bileşeni
    /// </summary>
    public TMP_Text TextDescription;

    /// <summary>
    /// Dosya Seç butonu metin bileşeni
    /// </summary>
    public TMP_Text TextButtonSelectFiles;

    /// <summary>
    /// Büyük/Küçük harf ayarı butonu metin bileşeni
    /// </summary>
    public TMP_Text TextButtonMatchCase;


    /// <summary>
    /// Anlık içerik filtresi türü
    /// </summary>
    private ContentFilter selectedContentFilter;

    /// <summary>
    /// Anlık içerik filtresi büyük/küçük harf durumu
    /// </summary>
    private bool selectedMatchCase;

    /// <summary>
    /// Uyumlu içe aktarma format listesi
    /// </summary>
    private static readonly List<MapDataFormatDefinition> CompatibleFormats = new List<MapDataFormatDefinition>() {
        new MapDataFormatDefinition() { ImportFormat = ImportFormat.KML, FileExtension = "kml" },
        new MapDataFormatDefinition() { ImportFormat = ImportFormat.KMZ, FileExtension = "kmz" },
        new MapDataFormatDefinition() { ImportFormat = ImportFormat.GML, FileExtension = "gml" },
        new MapDataFormatDefinition() { ImportFormat = ImportFormat.GEOJSON, FileExtension = "geojson" },
    };

    /// <summary>
    /// İlk bilgilendirmeyi yapar
    /// </summary>
    void Start()
    {
        // Sets the static reference before the refresh chain so other scripts can reach this panel
        // while it is open; Close clears it again.
        Instance = this;

        // Order matters: each refresh ends by reading its dropdown caption and refreshing the next
        // level, so geo filter feeds target node, which feeds structure and then the preview.
        RefreshGeoFilterOptions();
        RefreshTargetNodeOptions();
        RefreshStructureOptions();
        RefreshContentFilterOptions();
    }


    /// <summary>
    /// Uzantıya göre uyumlu içe aktarma formatını bildirir
    /// </summary>
    /// <param name="filePath">Seçili dosyanın yolu</param>
    public static ImportFormat GetImportFormat(string filePath)
    {
        // Lower-cased and stripped of the dot so "Map.KML" matches "kml"; a path with no extension
        // yields an empty string and maps to NotCompatible.
        string extension = Path.GetExtension(filePath).ToLower().TrimStart('.');

        int index = CompatibleFormats.FindIndex(it => it.FileExtension.Equals(extension));

        if (index == -1)
            return ImportFormat.NotCompatible;
        else
            return CompatibleFormats.ElementAt(index).ImportFormat;
    }

    /// <summary>
    /// Uyumlu dosya uzantılarını bildirir
    /// </summary>
    public static string[] GetCompatibleFileExtensions()
    {
        return CompatibleFormats.ConvertAll(it => it.FileExtension).ToArray();
    }


    /// <summary>
    /// Geçilen hedef düğümü kullanabilirse kontrolleri yapar ve çıktı verir
    /// </summary>
    /// <param name="targetNode">Kontrol edilecek hedef düğüm</param>
    /// <param name="showMessage">İsteğe göre gözükebilecek uyarı mesajı</param>
    private bool CanUseTargetNode(TargetNode targetNode, bool showMessage)
    {
        string message = string.Empty;
        bool status = true;

        // The placeholder target is offered only while no geo filter is chosen, so it appears
        // exactly when no real target can be used yet.
        if (targetNode == TargetNode.PleaseSelectGeoFilter)
            return CurrentSettings.GeoFilter == GeoFilter.PleaseSelectFiles;

        if (CurrentSettings.GeoFilter == GeoFilter.PleaseSelectFiles)
        {
            message = "Yükleme biçimi seçilmeli";
            status = false;
        }

        if (status)
        {
            switch (targetNode)
            {
                case TargetNode.ActivePresent:
                    // A whole-presentation target is rejected when there is no active
                    // presentation, or when the filter depends on polygons of a scene.
                    if (Static.ActivePresent == null || CurrentSettings.GeoFilter == GeoFilter.ActivePolygons || CurrentSettings.GeoFilter == GeoFilter.SelectedPolygons)
                    {
                        message = STR.CannotaccessActivePresentation;

                        status = false;
                    }
                    break;
        
                case TargetNode.SelectedGroup:
                    if (GroupListView.ActiveGroup == null)
                    {
                        message = STR.NoAnyGroupsSelectedForCurrentTarget;

                        status = false;
                    }
                    else if (CurrentSettings.GeoFilter == GeoFilter.ActivePolygons || CurrentSettings.GeoFilter == GeoFilter.SelectedPolygons)
                    {
                        message = STR.CannotUseGeoFilterWithCurrentTarget;
                        
                        status = false;
                    }
                    break;
        
                case TargetNode.SelectedScene:
                    if (SceneListView.ActiveScene == null)
                    {
                        message = STR.NoAnyScenesSelectedForCurrentTarget;

                        status = false;
                    }
                    break;

                case TargetNode.ForEachSceneInPresent:
                    // Rejected when there is no active presentation or it holds no scenes.
                    if (Static.ActivePresent == null || !Static.ActivePresent.RootGroup.HasAnySubscene())
                    {
                        message = STR.NoScenesFoundInPresentationForCurrentTarget;
                        
                        status = false;
                    }
                    else if(CurrentSettings.GeoFilter == GeoFilter.None)
                    {
                        message = STR.CurrentTargetrequiresGeoFilter;
        
                        status = false;
                    }
                    else if(CurrentSettings.GeoFilter == GeoFilter.SelectedPolygons)
                    {
                        message = STR.CurrentTargetCannotBeUsedWithSelectedPolygons;
        
                        status = false;
                    }
                    break;
        
                case TargetNode.ForEachSceneInSelectedGroup:
                    if (GroupListView.ActiveGroup == null)
                    {
                        message = STR.NoAnyGroupsSelectedForCurrentTarget;

                        status = false;
                    }
                    else if (GroupListView.ActiveGroup.Scenes.Count == 0)
                    {
                        message = STR.NoAnyScenesFoundOnSelecteGroupForCurrentTarget;
                        
                        status = false;
                    }
                    else if (CurrentSettings.GeoFilter == GeoFilter.None)
                    {
                        message = STR.CurrentTargetreuqiresGeoFilter;
        
                        status = false;
                    }
                    else if (CurrentSettings.GeoFilter == GeoFilter.SelectedPolygons)
                    {
                        message = STR.CurrentTargetCannotBeUsedWithSelectedPolygons;
        
                        status = false;
                    }
                    break;

                // Values without a case pass with status still true, so they stay in the list.
                default:
                    Debug.LogWarning("Case not found: " + targetNode.ToString());
                    break;
            }
        }

        // A failed check returns false even when no message is shown; refresh calls pass false so
        // disallowed options are silently left out of the list.
        if (!status)
        {
            if (showMessage)
                Tools.WarningMessage(message, null);
        }

        return status;
    }

    /// <summary>
    /// Geçilen yapı biçimini kullanabilirse kontrolleri yapar ve çıktı verir
    /// </summary>
    /// <param name="structure">Kontrol edilecek yapı biçimi</param>
    /// <param name="showMessage">İsteğe göre gözükebilecek uyarı mesajı</param>
    private bool CanUseStructure(Structure structure, bool showMessage)
    {
        string message = string.Empty;
        bool status = true;

        // The placeholder structure is listed only while the target is still the placeholder,
        // mirroring the rule for the geo filter placeholder.
        if (structure == Structure.PleaseSelectTargetNode)
            return CurrentSettings.TargetNode == TargetNode.PleaseSelectGeoFilter;

        if (CurrentSettings.TargetNode == TargetNode.PleaseSelectGeoFilter)
        {
            message = "Hedef seçilmeli";
            status = false;
        }

        if (status)
        {
            switch (structure)
            {
                // Scenes can only be created under a group, so both scene structures need the
                // selected group as target.
                case Structure.GeometriesToScenes:
                case Structure.FilesToScenes:
                    if (CurrentSettings.TargetNode != TargetNode.SelectedGroup)
                    {
                        message = STR.MustTargetAGroupToBeAbleToCreateScenes;
                        
                        status = false;
                    }
                    break;

                case Structure.GeometriesToMarkers:
                case Structure.FilesToMarkerGroups:
                case Structure.GeometriesToMarkerGroup:
                    // No message is set here, so with showMessage true the warning shows an empty
                    // string.
                    if (CurrentSettings.TargetNode == TargetNode.ActivePresent || CurrentSettings.TargetNode == TargetNode.SelectedGroup)
                    {
                        status = false;
                    }
                    break;

                case Structure.GeometriesToGroups:
                case Structure.FilesToGroups:
                    if (CurrentSettings.TargetNode != TargetNode.ActivePresent && CurrentSettings.TargetNode != TargetNode.SelectedGroup)
                    {
                        message = STR.SelectedStructureCannotBeUsedWithSelectedTarget;
                        
                        status = false;
                    }
                    break;

                default:
                    Debug.LogWarning("Case not found: " + structure.ToString());
                    break;
            }
        }

        if (!status)
        {
            if (showMessage)
                Tools.WarningMessage(message, null);
        }

        return status;
    }

    /// <summary>
    /// Geçilen geometri filtresini kullanabilirse kontrolleri yapar ve çıktı verir
    /// </summary>
    /// <param name="geoFilter">Kontrol edilecek geometri filtresi</param>
    /// <param name="showMessage">İsteğe göre gözükebilecek uyarı mesajı</param>
    private bool CanUseGeoFilter(GeoFilter geoFilter, bool showMessage)
    {
        string message = string.Empty;
        bool status = true;

        // The placeholder filter is offered only while the file list is empty; once files exist,
        // only the real filters are listed.
        if (geoFilter == GeoFilter.PleaseSelectFiles)
            return selectedFiles.Count == 0;

        if (selectedFiles.Count == 0)
        {
            message = STR.PleaseSelectFiles;
            status = false;
        }

        if (status)
        {
            switch (geoFilter)
            {
                case GeoFilter.None:
                    break;

                case GeoFilter.ActivePolygons:
                    break;

                case GeoFilter.SelectedPolygons:
                    // Selected polygons need an active scene and at least one polygon among the
                    // current marker selections.
                    if (SceneListView.ActiveScene == null || !Static.ActiveMapMarkerSelections.Any(it => it.MarkerType == MarkerType.Polygon))
                    {
                        message = "Aktif sahne veya seçili poligon bulunmadığı için kullanılamıyor";
                        
                        status = false;
                    }
                    break;

                default:
                    Debug.LogWarning("Case not found: " + geoFilter.ToString());
                    break;
            }
        }

        if (!status)
        {
            if (showMessage)
                Tools.WarningMessage(message, null);
        }

        return status;
    }


    /// <summary>
    /// Anlık geometri filtresi listesini günceller
    /// </summary>
    private void RefreshGeoFilterOptions()
    {
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();

        foreach (GeoFilter geoFilter in Enum.GetValues(typeof(GeoFilter)))
        {
            if (!CanUseGeoFilter(geoFilter, false))
                continue;
    
            // Option labels come from the name table, and the selection handler maps the caption
            // back through the reverse table, so both tables must hold every listed value with
            // unique labels.
            options.Add(new TMP_Dropdown.OptionData(STR.GeoFilterName[geoFilter]));
        }

        // Replacing the options does not by itself call the change handler, so the handler is
        // called directly to keep CurrentSettings in step with the visible caption.
        DropdownGeoFilter.options = options;


        OnGeoFilterSelected();
    }
    
    /// <summary>
    /// Anlık hedef düğüm listesini günceller
    /// </summary>
    private void RefreshTargetNodeOptions()
    {
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();

        foreach (TargetNode targetNode in Enum.GetValues(typeof(TargetNode)))
        {
            if (!CanUseTargetNode(targetNode, false))
                continue;
    
            options.Add(new TMP_Dropdown.OptionData(STR.TargetNodeName[targetNode]));
        }

        DropdownTargetNode.options = options;


        OnTargetNodeSelected();
    }

    /// <summary>
    /// Anlık yapı listesini günceller
    /// </summary>
    private void RefreshStructureOptions()
    {
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();

        foreach (Structure structure in Enum.GetValues(typeof(Structure)))
        {
            if (!CanUseStructure(structure, false))
                continue;
    
            options.Add(new TMP_Dropdown.OptionData(STR.StructureName[structure]));
        }

        DropdownStructure.options = options;


        OnStructureSelected();
    }

    /// <summary>
    /// Anlık içerik filtresi listesini günceller
    /// </summary>
    private void RefreshContentFilterOptions()
    {
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();

        // Content filters need no precondition, so every value is listed; nothing chains from
        // here, so no handler is called.
        foreach (ContentFilter filter in Enum.GetValues(typeof(ContentFilter)))
        {
            options.Add(new TMP_Dropdown.OptionData(STR.ContentFilterName[filter]));
        }

        DropdownContentFilter.options = options;
    }


    /// <summary>
    /// Dosyaları gözata bastığında tetiklenir
    /// </summary>
    public void OnClickedBrowse()
    {
        FileManager.LoadFilePanel(GetCompatibleFileExtensions(), delegate (string[] dataFilePaths)
        {
            // An empty result, for example a cancelled dialog, leaves the current selection
            // unchanged.
            if (!dataFilePaths.Any())
                return;

            OnFilesSelected(dataFilePaths.ToList());
        }, null, true, STR.ImportFile, STR.Select, XCache.LastDirectory);
    }

    /// <summary>
    /// Dosya seçimi yapıldığında tetiklenir
    /// </summary>
    public void OnFilesSelected(List<string> dataFilePaths)
    {
        foreach (var filePath in dataFilePaths)
        {
            // Files are added to the existing selection, and a path already selected is skipped,
            // so browsing twice never counts a file twice.
            if(!selectedFiles.Contains (filePath))
                selectedFiles.Add(filePath);
        }
        
        // One file shows its name; several show a count, for example 3 files give the
        // FilesSelected text with 3.
        if(selectedFiles.Count == 1)
            TextSelectedFiles.text = Path.GetFileName(selectedFiles[0]);
        else
            TextSelectedFiles.text = Path.GetFileName(string.Format(STR.FilesSelected, selectedFiles.Count));

        TextButtonSelectFiles.text = STR.Add;
        ButtonClearFiles.gameObject.SetActive(true);

        // A new file count can change which geo filters are allowed, and that change runs down
        // through target and structure.
        RefreshGeoFilterOptions();
    }

    /// <summary>
    /// Dosyaları temizle butonu tıklandığında tetiklenir
    /// </summary>
    public void OnClickedClearFiles()
    {
        selectedFiles.Clear();

        // With no files left only the placeholder filter is listed, which in turn narrows target
        // and structure to their placeholders.
        RefreshGeoFilterOptions();

        TextButtonSelectFiles.text = STR.Select;
        ButtonClearFiles.gameObject.SetActive(false);
        TextSelectedFiles.text = STR.NoFilesSelected;
    }


    /// <summary>
    /// Geometri filtresi seçimi yapıldığında tetiklenir
    /// </summary>
    public void OnGeoFilterSelected()
    {
        // The enum value is found from the caption text rather than the index, because the list
        // holds only the allowed values and indices do not line up with the enum.
        CurrentSettings.GeoFilter = STR.GeoFilterEnum[DropdownGeoFilter.captionText.text];

        RefreshTargetNodeOptions();
    }

    /// <summary>
    /// Hedef düğüm seçimi yapıldığında tetiklenir
    /// </summary>
    public void OnTargetNodeSelected()
    {
        CurrentSettings.TargetNode = STR.TargetNodeEnum[DropdownTargetNode.captionText.text];

        RefreshStructureOptions();
    }

    /// <summary>
    /// Yapı seçimi yapıldığında tetiklenir
    /// </summary>
    public void OnStructureSelected()
    {
        CurrentSettings.Structure = STR.StructureEnum[DropdownStructure.captionText.text];

        previewController.UpdatePreview();
    }

    /// <summary>
    /// İçerik filtresi seçimi yapıldığında tetiklenir.
    /// </summary>
    public void OnContentFilterSelected()
    {
        // With no content filter chosen, the text box and case button are hidden, but their state
        // is kept and still read on import.
        selectedContentFilter = STR.ContentFilterEnum[DropdownContentFilter.captionText.text];
        InputContentFilter.gameObject.SetActive(selectedContentFilter != ContentFilter.None);
        ButtonMatchCase.gameObject.SetActive(selectedContentFilter != ContentFilter.None);

        RefreshMatchCaseText();
    }


    /// <summary>
    /// Büyük/Küçük harf durumu değiştirmeye basıldığında tetiklenir
    /// </summary>
    public void OnClickedMatchCase()
    {
        selectedMatchCase = !selectedMatchCase;

        RefreshMatchCaseText();
    }


    /// <summary>
    /// Anlık büyük/küçük harf ayarı butonu metnini günceller
    /// </summary>
    private void RefreshMatchCaseText()
    {
        if (selectedMatchCase)
            TextButtonMatchCase.text = STR.MatchCaseEnabled;
        else
            TextButtonMatchCase.text = STR.MatchCaseDisabled;
    }

    /// <summary>
    /// Kapat butonu tıklandığında tetiklenir
    /// </summary>
    public void OnClickedCancel()
    {
        Close();
    }

    /// <summary>
    /// İçe aktarma panelini kapatır
    /// </summary>
    private void Close()
    {
        // Cleared before the object is destroyed, so Instance never points at a destroyed panel.
        Instance = null;

        Destroy(this.gameObject);
    }


    /// <summary>
    /// İçeri aktar butonu tıklandığında tetiklenir
    /// </summary>
    public void OnClickedImport()
    {
        if (selectedFiles.Count == 0)
        {
            Tools.WarningMessage(STR.AtLeastOneFileMustChoosen, null);
            return;
        }

        // Checked again with messages on, because the scene, group or marker selection may have
        // changed since the dropdowns were built.
        if (!CanUseTargetNode(CurrentSettings.TargetNode, true) || !CanUseStructure(CurrentSettings.Structure, true))
            return;

        char[] separator = new char[] { ',' };
        // Comma separated terms are trimmed and empty pieces dropped: " a, ,B " gives "a" and "B",
        // or "a" and "b" when case is ignored.
        List<string> filters = new List<string>(InputContentFilter.text.Split(separator, StringSplitOptions.RemoveEmptyEntries)).ConvertAll(it => it.Trim());
        // When case is ignored, the terms are lower-cased once here with the app culture.
        if (!selectedMatchCase)
            filters = filters.ConvertAll(it => it.ToLower(STR.CurrentCulture));

        CurrentSettings.ContentFilter = new ContentFilterConfig() {
            contentFilterType = selectedContentFilter,
            filters = filters,
            MatchCase = selectedMatchCase
        };

        CurrentSettings.UseNames = true;

        // The panel is hidden during the import; the first callback shows it again and the second
        // closes it.
        gameObject.SetActive(false);
        XImporter.Import(selectedFiles, CurrentSettings, () => gameObject.SetActive(true), () => Close());
    }
}
