/*
 * Runs the map editor's marker layer in a Unity scene. It rebuilds marker views from the active
 * scene and presentation data, turns mouse clicks into new points, paths, polygons and path
 * points, and maps keyboard shortcuts to selection, clipboard, rename and delete actions. Each
 * frame, Update stops early while a panel or warning is open, then cizimGuncelle acts on
 * harita_durum, which SetDrawStatus and StartMapMarkerDraw move between ReadyForNewMarker and
 * WorkingOnMarker. Drawing state is shared through fields: mapMarkerInDraw is the marker being
 * built, originatedHitPoint the last cursor hit in MapOrigin-local space, and cizgi the preview
 * segment. Selections live in the Static lists, and most edits end with a Save on the active scene
 * or presentation, while camera helpers treat a zero ForcedCamera as automatic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lean.Gui;
using NaughtyAttributes;
using SFB;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Altevel;
using Altevel.MetropolisConnect.GroupPin;
using Altevel.MetropolisConnect.Popup;
using Altevel.MetropolisConnect.ScriptableData;
using Altevel.MetropolisConnect.Toolbox;
using Altevel.MetropolisConnect.Toolbox.Tools;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

/// <summary>
/// Implements the pin, selection and line-draw handler interfaces on the singleton instance, so
/// toolbox tools reach DrawPinAtCursorPosition, FindSelectableAtCursorPosition and MapOrigin
/// through this one object.
/// </summary>
public class EditorHaritaModulu : SingletonBase<EditorHaritaModulu>, IPinDrawHandler<MapMarker, MapMarkerData>, ISelectionHandler, ILineDrawHandler

{
    /// <summary>
    /// Marker type given to a new marker when a right-click starts drawing in
    /// update_YeniGostergeBekleniyor; the click sequence in update_CizimBekleniyor can still change
    /// it to Point, Path or Polygon before finishing.
    /// </summary>
    public MarkerType aktif_cizim_modu = MarkerType.Polygon;

    /// <summary>
    /// While true, Update returns at once, so no drawing, shortcut or marker-size work happens;
    /// adlandir sets it before opening its prompt and both prompt callbacks clear it, and Start
    /// sets it when it launches a complete tile scan.
    /// </summary>
    [Space] public bool panelMesgul;
    private Nokta enYakinSecimNoktasi;
    [Space] public GraphicRaycaster graphicRaycaster;
    private PointerEventData m_pointerEventData;
    public EventSystem eventSystem;
    public TileScanner tileScanner;

    /// <summary>
    /// Views that onRefresh deletes before rebuilding; the attribute keeps values serialized under
    /// the earlier field name.
    /// </summary>
    [FormerlySerializedAs("degisebilirler")]
    public List<MapMarker> SpawnedMapMarkers = new List<MapMarker>();

    [Space] public GameObject gosterge_boyut_butonu;

    /// <summary>
    /// Gate for cizimGuncelle: onRefresh sets it true only when a scene is active, so without a
    /// scene, clicks on the map neither select nor draw.
    /// </summary>
    public bool cizim_serbestmi;
    /// <summary>
    /// Prefab for the preview segment held in cizgi.
    /// </summary>
    public CizgiBase cizgiTaslagi;

    [FormerlySerializedAs("kilometreTasıPrefabı")]
    public MapMarker MapMarkerPrefab;

    [FormerlySerializedAs("noktaPrefabı")]
    public Nokta noktaTaslagi;

    /// <summary>
    /// Current drawing state, written through SetDrawStatus and read by cizimGuncelle each frame.
    /// </summary>
    public MapStatus harita_durum;
    public Imlec imlec;
    /// <summary>
    /// Cursor position projected onto the single selected path, in MapOrigin-local x/z.
    /// Vector2.zero means no valid projection, and that value blocks right-click insertion of a
    /// path point.
    /// </summary>
    private Vector2 originatedPointOnLine;

    [FormerlySerializedAs("gostergelerAnaGameObjesi")]
    public Transform MapMarkersContainer;

    public GameObject ViewSceneGameObject;
    /// <summary>
    /// Scratch point shared by the drawing code. CastRay writes the cursor hit here in
    /// MapOrigin-local space with y forced to 0. NoktaOlusturOnaylandi and
    /// SetDrawStatus(BeginningMarker) read it as the position of the next point, so callers set it
    /// right before those calls.
    /// </summary>
    private Vector3 originatedHitPoint;
    /// <summary>
    /// Marker currently being drawn. It is non-null from BeginningMarker until
    /// SetDrawStatus(ReadyForNewMarker), and IsDrawingLine reports this.
    /// </summary>
    private MapMarker mapMarkerInDraw;

    [Space] [SerializeField] private ToolboxBehaviourHelper toolboxBehaviourHelper;
    [SerializeField] private GroupPinFactory groupPinFactory;
    [SerializeField] private PinCreationHelper pinCreationHelper;

    /// <summary>
    /// One-shot request read in Start: the flag is reset before the scan starts, so only the first
    /// Start after it is set scans the map.
    /// </summary>
    public static bool ScanMapOnStart = false;
    public static bool ScanMapLinear = false;
    /// <summary>
    /// Screen position of the last left-button press made while the mouse was free. Release
    /// handlers compare against it to tell a click from a drag: 3 px when idle, 10 px while
    /// drawing.
    /// </summary>
    private Vector3 tiklamaNoktasi;
    /// <summary>
    /// Views for the POIs of the active presentation, cleared and refilled by Sabit_Pinleri_Cizdir.
    /// </summary>
    public static List<MapMarker> ActivePOIs = new List<MapMarker>();
    /// <summary>
    /// Preview segment from the last placed point to the cursor. It is created on demand and
    /// destroyed when the cursor leaves the map or drawing returns to ReadyForNewMarker.
    /// </summary>
    private CizgiBase cizgi;
    [SerializeField] private ZoomScriptableData ZoomData;

    void Awake()
    {
        // Resets the static scanning flag when this instance wakes, so a value left in the static
        // field does not carry into this instance.
        TileScanner.isScanning = false;
    }

    void Start()
    {
        // POI views are drawn before the optional scan and before the event subscription, so they
        // exist as soon as the editor starts.
        Sabit_Pinleri_Cizdir();
        if (ScanMapOnStart)
        {
            ScanMapOnStart = false;
            panelMesgul = true;
            tileScanner.StartCompleteScan();
        }

        // Paired with the removal in OnDestroy, so a destroyed instance is not called back on
        // marker count changes.
        EventManager.OnMapMarkerCountChanged += OnMapMarkerCountChanged;
    }

    private void OnDestroy()
    {
        EventManager.OnMapMarkerCountChanged -= OnMapMarkerCountChanged;
    }

    /// <summary>
    /// Converts the camera's planar x/z position to a coordinate pair and opens Google Maps at that
    /// spot, using the zoom level from ZoomData.
    /// </summary>
    public void GoToGoogleMaps()
    {
        Vector2 a = GPSCalculator.Find_LatLng(EditorCamera.Instance.PlanarTransform.localPosition.x,
            EditorCamera.Instance.PlanarTransform.localPosition.z);
        // ToString follows the current culture, so a value printed as 41,0123 becomes 41.0123 and
        // the URL keeps a decimal point; y is placed before x in the URL.
        string valY = a.y.ToString().Replace(",", ".");
        string valX = a.x.ToString().Replace(",", ".");
        Application.OpenURL($"https://www.google.com/maps/@{valY},{valX},{ZoomData.Zoom}z");
    }

    /// <summary>
    /// Switches camera mode only at the edges of the marker count. When the first marker appears
    /// and the scene had a forced camera, it switches to the automatic camera. When the last marker
    /// goes and the camera was automatic, it pins the current editor camera, because
    /// OnClicked_UseAutoSceneCamera refuses to work without markers. Other counts are ignored.
    /// </summary>
    private void OnMapMarkerCountChanged(int count)
    {
        if (count == 1)
        {
            if (SceneListView.ActiveScene.MapData.ForcedCamera != Vector3.zero)
            {
                OnClicked_UseAutoSceneCamera();
                Popup.Pop(STR.AutoCameraEnabled, Popup.SuccessColor, 3);
            }
        }
        else if (count == 0)
        {
            if (SceneListView.ActiveScene.MapData.ForcedCamera == Vector3.zero)
            {
                OnClicked_UseCustomSceneCamera();
                Popup.Pop(STR.AutoCameraDisabled, Popup.ErrorColor, 3);
                // OnClicked_UseCustomSceneCamera already saves when editing is allowed; this Save
                // runs in either case.
                SceneListView.ActiveScene.Save();
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole map view for the current active scene. It clears the selection and group
    /// pins, deletes spawned views, then reloads the markers, resets the drawing state and
    /// positions the camera.
    /// </summary>
    public override void onRefresh()
    {
        DeselectAll();

        groupPinFactory.DestroyPins();

        // Iterates over a copy, so the loop is not disturbed if Delete changes SpawnedMapMarkers.
        foreach (MapMarker spawnMapMarker in new List<MapMarker>(SpawnedMapMarkers))
        {
            // Unity's overloaded null check skips entries whose objects were already destroyed.
            if (spawnMapMarker != null && spawnMapMarker.gameObject != null)
            {
                spawnMapMarker.Delete();
            }
        }

        if (SceneListView.ActiveScene != null)
        {
            BasliktakiGostergeleriYukle();
            // Loading markers goes through StartMapMarkerDraw, which leaves the state at
            // WorkingOnMarker, so the state is set back to ReadyForNewMarker afterwards.
            SetDrawStatus(MapStatus.ReadyForNewMarker, null);
            OtomatikBoyut.boyutuYenile();

            CameraFunctionsPanel.SetActive(true);
            // A zero ForcedCamera means the automatic camera. The toggle goes on and the camera
            // moves to the markers, else to the presentation start camera, else to the user
            // default, in the same order as GetCameraTransformForScene. Every move is skipped
            // while XCache.FromPreviewReturn is non-zero, so the camera stays where the return
            // from preview left it.
            if (SceneListView.ActiveScene.MapData.ForcedCamera == Vector3.zero)
            {
                CameraControlToggle.TurnOn();

                if (SceneListView.ActiveScene.MapData.MapMarkers.Count > 0 &&
                    XCache.FromPreviewReturn == Vector3.zero)
                {
                    EditorCamera.Instance.MoveToMapMarkers(SceneListView.ActiveScene.MapData.MapMarkers);
                }
                else if (Static.ActivePresent.StartCam != Vector3.zero && XCache.FromPreviewReturn == Vector3.zero)
                {
                    EditorCamera.Instance.MoveToTarget(Static.ActivePresent.StartCam);
                }
                else if (XCache.FromPreviewReturn == Vector3.zero)
                {
                    EditorCamera.Instance.MoveToTarget(Tools.GetUserConfig().DefaultStartCamera);
                }
            }
            else
            {
                CameraControlToggle.TurnOff();
                if (XCache.FromPreviewReturn == Vector3.zero)
                {
                    EditorCamera.Instance.MoveToTarget(SceneListView.ActiveScene.MapData.ForcedCamera);
                }
            }

            // Drawing is enabled only with an active scene; the else branch hides the scene UI,
            // turns drawing off and switches the camera toggle off.
            cizim_serbestmi = true;
            ViewSceneGameObject.gameObject.SetActive(true);
        }
        else
        {
            ViewSceneGameObject.gameObject.SetActive(false);
            cizim_serbestmi = false;
            CameraFunctionsPanel.SetActive(false);
            CameraControlToggle.TurnOff();
        }
    }

    /// <summary>
    /// Clears all three selection kinds. If LeftShift is held, the selection is left unchanged.
    /// </summary>
    public void DeselectAll()
    {
        if (Input.GetKey(KeyCode.LeftShift)) return;
        // The three static lists are merged into a new list first, so SetSelected(false) can
        // change them without disturbing the ForEach.
        List<MapMarkerData> aktifSecimler = new List<MapMarkerData>();
        aktifSecimler.AddRange(Static.ActiveMapMarkerSelections);
        aktifSecimler.AddRange(Static.ActivePathPointSelections);
        aktifSecimler.AddRange(Static.ActivePOISelections);
        aktifSecimler.ForEach(it => it.SetSelected(false));
        GostergeModulu.Refresh();
    }

    /// <summary>
    /// Cut is copy plus delete, and both need edit rights. Deletion only happens when map markers
    /// are selected, so with only POIs or path points selected, just kopyala's warning appears.
    /// </summary>
    public void CutSelected()
    {
        if (SceneListView.ActiveScene.TryToEdit)
        {
            kopyala();
            if (Static.ActiveMapMarkerSelections.Count > 0) sil();
        }
    }

    /// <summary>
    /// Sets IsPrior on each selected POI and mirrors it into the matching entry of the
    /// presentation's POI list. That entry is found by IndexOf on ConvertToPOI, so POIData equality
    /// must match the stored entry. The single-selection and multi-selection branches do the same
    /// work, and the presentation is saved once at the end.
    /// </summary>
    public void SetPriorityPOI(bool isPrior)
    {
        if (Static.ActivePOISelections.Count > 0)
        {
            if (Static.ActivePOISelections.Count > 1)
            {
                foreach (MapMarkerData mapMarkerData in Static.ActivePOISelections)
                {
                    mapMarkerData.IsPrior = isPrior;

                    var id = Static.ActivePresent.POIs.IndexOf(mapMarkerData.ConvertToPOI());
                    Static.ActivePresent.POIs[id].IsPrior = mapMarkerData.IsPrior;
                    mapMarkerData.MapMarker.rengi_guncelle();
                }
            }
            else
            {
                Static.ActivePOISelections[0].IsPrior = isPrior;
                var id = Static.ActivePresent.POIs.IndexOf(Static.ActivePOISelections[0].ConvertToPOI());
                Static.ActivePresent.POIs[id].IsPrior = Static.ActivePOISelections[0].IsPrior;
                Static.ActivePOISelections[0].MapMarker.rengi_guncelle();
            }

            Static.ActivePresent.Save();
        }
    }

    /// <summary>
    /// Polygons and shape elements keep the fill colour as given; every other type stores
    /// fillColor.Alpha(). Passing save as false updates the data and the view colours without
    /// saving the scene.
    /// </summary>
    public void renk(Color fillColor, Color outlineColor, bool save = true)
    {
        foreach (MapMarkerData gosterge in Static.ActiveMapMarkerSelections)
        {
            gosterge.Color = gosterge.MarkerType == MarkerType.Polygon || gosterge.IsShapeElement
                ? fillColor
                : fillColor.Alpha();
            gosterge.OutlineColor = outlineColor;
            gosterge.MapMarker.rengi_guncelle();
        }

        if (save)
        {
            SceneListView.ActiveScene.Save();
        }
    }

    /// <summary>
    /// The argument is stored into HideOutline unchanged, so true hides the outline.
    /// </summary>
    public void SaveOutlineVisibility(bool outlineVisibility)
    {
        foreach (MapMarkerData gosterge in Static.ActiveMapMarkerSelections)
        {
            gosterge.HideOutline = outlineVisibility;
        }

        SceneListView.ActiveScene.Save();
    }

    /// <summary>
    /// Opens a rename prompt for the first non-empty selection kind, in the order map markers,
    /// POIs, path points. A single selection prefills its current name; several show an empty field
    /// with the count in the title. The last prompt argument is 60 for markers and path points and
    /// 30 for POIs. panelMesgul stays true until the confirm callback (onaylandi_adlandir) or the
    /// cancel callback clears it.
    /// </summary>
    public void adlandir()
    {
        if (Static.ActiveMapMarkerSelections.Count > 0)
        {
            panelMesgul = true;

            if (Static.ActiveMapMarkerSelections.Count > 1)
            {
                Tools.ShortTextPrompt(STR.MapMarkersNames + Static.ActiveMapMarkerSelections.Count + STR.MapMarkers,
                    string.Empty,
                    string.Empty,
                    new List<string>(), onaylandi_adlandir, () => { panelMesgul = false; }, false, 60);
            }
            else
            {
                Tools.ShortTextPrompt(STR.MarkerName, Static.ActiveMapMarkerSelections[0].Name, string.Empty,
                    new List<string>(),
                    onaylandi_adlandir, () => { panelMesgul = false; }, false, 60);
            }
        }
        else if (Static.ActivePOISelections.Count > 0)
        {
            panelMesgul = true;

            if (Static.ActivePOISelections.Count > 1)
            {
                Tools.ShortTextPrompt(STR.POIsNames + Static.ActivePOISelections.Count + STR.POIs, string.Empty,
                    string.Empty,
                    new List<string>(), onaylandi_adlandir, () => { panelMesgul = false; }, false, 30);
            }
            else
            {
                Tools.ShortTextPrompt(STR.POIName, Static.ActivePOISelections[0].Name, string.Empty,
                    new List<string>(),
                    onaylandi_adlandir, () => { panelMesgul = false; }, false, 30);
            }
        }
        else if (Static.ActivePathPointSelections.Count > 0)
        {
            panelMesgul = true;
            if (Static.ActivePathPointSelections.Count > 1)
            {
                Tools.ShortTextPrompt(STR.PathPointsNames + Static.ActivePathPointSelections.Count + STR.PathPoints,
                    string.Empty, string.Empty,
                    new List<string>(), onaylandi_adlandir, () => { panelMesgul = false; }, false, 60);
            }
            else
            {
                Tools.ShortTextPrompt(STR.PathPointName, Static.ActivePathPointSelections[0].Name, string.Empty,
                    new List<string>(),
                    onaylandi_adlandir, () => { panelMesgul = false; }, false, 60);
            }
        }
    }

    /// <summary>
    /// Called from OnPinCreated for shape, text and image elements.
    /// </summary>
    internal void CreatePinHelper(MapMarkerData mapMarkerData)
    {
        pinCreationHelper.CreateHelperView(mapMarkerData);
    }

    /// <summary>
    /// Applies the entered text using the same priority as adlandir, and every selected item of
    /// that kind gets the same name. POI renames are copied into the presentation's POI list and
    /// saved there. Path point renames save their parent marker with Save(false) before the scene
    /// is saved.
    /// </summary>
    public void onaylandi_adlandir(string girilen_metin)
    {
        // Without edit rights nothing is renamed, but panelMesgul is still released so the editor
        // does not stay blocked.
        if (!SceneListView.ActiveScene.TryToEdit)
        {
            panelMesgul = false;
            return;
        }
        if (Static.ActiveMapMarkerSelections.Count > 0)
        {
            if (Static.ActiveMapMarkerSelections.Count > 1)
            {
                foreach (MapMarkerData gosterge in Static.ActiveMapMarkerSelections)
                {
                    gosterge.Rename(girilen_metin);
                }
            }
            else
            {
                Static.ActiveMapMarkerSelections[0].Rename(girilen_metin);
            }

            SceneListView.ActiveScene.Save();
        }
        else if (Static.ActivePOISelections.Count > 0)
        {
            if (Static.ActivePOISelections.Count > 1)
            {
                foreach (MapMarkerData mapMarkerData in Static.ActivePOISelections)
                {
                    mapMarkerData.Rename(girilen_metin);
                    var index = Static.ActivePresent.POIs.IndexOf(mapMarkerData.ConvertToPOI());
                    Static.ActivePresent.POIs[index].Name = mapMarkerData.Name;
                }
            }
            else
            {
                Static.ActivePOISelections[0].Rename(girilen_metin);
                var index = Static.ActivePresent.POIs.IndexOf(Static.ActivePOISelections[0].ConvertToPOI());
                Static.ActivePresent.POIs[index].Name = Static.ActivePOISelections[0].Name;
            }

            Static.ActivePresent.Save();
        }
        else if (Static.ActivePathPointSelections.Count > 0)
        {
            if (Static.ActivePathPointSelections.Count > 1)
            {
                foreach (MapMarkerData gosterge in Static.ActivePathPointSelections)
                {
                    gosterge.Rename(girilen_metin);
                    gosterge.ParentMapMarker.Save(false);
                }
            }
            else
            {
                Static.ActivePathPointSelections[0].Rename(girilen_metin);
                Static.ActivePathPointSelections[0].ParentMapMarker.Save(false);
            }

            SceneListView.ActiveScene.Save();
        }

        panelMesgul = false;
    }

    public void sil()
    {
        // Deletes only the first non-empty selection kind, in the order map markers, POIs, path
        // points, and only when editing is allowed.
        if (!SceneListView.ActiveScene.TryToEdit) return;
        if (Static.ActiveMapMarkerSelections.Count > 0)
        {
            // Group markers have entity pins created by groupPinFactory in
            // BasliktakiGostergeleriYukle; those pins are destroyed before the marker data is
            // removed.
            foreach (MapMarkerData mapMarkerData in Static.ActiveMapMarkerSelections)
            {
                if (mapMarkerData.IsGroupMarker)
                {
                    groupPinFactory.DestroyEntityPin(mapMarkerData);
                }
            }

            // When every selected marker is a group marker, the scene is also saved before
            // removal.
            if (Static.ActiveMapMarkerSelections.TrueForAll(t => t.IsGroupMarker))
            {
                SceneListView.ActiveScene.Save();
            }

            SceneListView.ActiveScene.RemoveMapMarkers(Static.ActiveMapMarkerSelections);
        }
        else if (Static.ActivePOISelections.Count > 0)
        {
            RemovePOIsAndSave(Static.ActivePOISelections);
        }
        else if (Static.ActivePathPointSelections.Count > 0)
        {
            // All selected path points are handed to the parent of the first one, so they are
            // expected to share one path.
            Static.ActivePathPointSelections[0].ParentMapMarker.MapMarkerData
                .Duraklari_Sil(Static.ActivePathPointSelections);
        }
    }

    /// <summary>
    /// Removes each marker's components and its POI entry, matched through ConvertToPOI equality,
    /// then saves the presentation once and refreshes the list and the module. It iterates over a
    /// copy because the passed list may be a live selection list that changes as components are
    /// removed.
    /// </summary>
    public void RemovePOIsAndSave(List<MapMarkerData> markers)
    {
        foreach (MapMarkerData poiMapMarker in new List<MapMarkerData>(markers))
        {
            poiMapMarker.Bilesenleri_Kaldir();
            Static.ActivePresent.POIs.Remove(poiMapMarker.ConvertToPOI());
        }

        Static.ActivePresent.Save();
        Single.SingletonBase<MarkerListView>.Instance.UpdateView();

        GostergeModulu.Refresh();
    }
    
    public void sabitle()
    {
        // Asks for confirmation only when at least one selected marker has a name; unnamed
        // selections are converted at once.
        if (Static.ActiveMapMarkerSelections.Any(t => !string.IsNullOrEmpty(t.Name)))
        {
            Tools.ConfirmPromptV1(STR.AskUserIfWantsToConvertThisPinToPOI, SelectionsForceConvertToPOI);
        }
        else
        {
            SelectionsForceConvertToPOI();
        }
    }

    /// <summary>
    /// Only Point markers are converted. Each one gets a POI added to the presentation and a POI
    /// view drawn, and all of them are then removed from the scene in one RemoveMapMarkers call.
    /// Paths and polygons in the selection stay as they are. The presentation is saved and the
    /// popup shown whenever any map marker was selected.
    /// </summary>
    public void SelectionsForceConvertToPOI()
    {
        List<MapMarkerData> poisToRemove = new List<MapMarkerData>();
        if (Static.ActiveMapMarkerSelections.Count > 0)
        {
            foreach (MapMarkerData gosterge in Static.ActiveMapMarkerSelections)
            {
                if (gosterge.MarkerType == MarkerType.Point)
                {
                    var newPOI = gosterge.ConvertToPOI();
                    Static.ActivePresent.POIs.Add(newPOI);
                    StartMapMarkerDrawPOI(newPOI);
                    poisToRemove.Add(gosterge);
                }
            }

            SceneListView.ActiveScene.RemoveMapMarkers(poisToRemove);
            Static.ActivePresent.Save();
            Popup.New()
                .Background(Popup.WarningColor)
                .Icon(RuntimeAssets.Instance.Success)
                .Text(STR.ConvertedToPOI)
                .Time(1)
                .Pop();
        }
    }

    public void tumunu_sec()
    {
        // With no path point selected, selects every marker of the scene; otherwise selects every
        // marker on the path of the first selected path point.
        if (Static.ActivePathPointSelections.Count == 0)
        {
            SceneListView.ActiveScene.MapData.MapMarkers.ForEach(it => it.SetSelected(true));
        }
        else
        {
            Static.ActivePathPointSelections[0].ParentMapMarker.MarkersOnPath.ForEach(it =>
                it.MapMarkerData.SetSelected(true));
        }

        GostergeModulu.Refresh();
    }

    public void kopyala()
    {
        // Replaces the clipboard with the GetNew results of the selected map markers. Path points
        // and POIs only raise warnings, and so does an empty selection.
        if (Static.ActiveMapMarkerSelections.Count > 0)
        {
            Static.CopiedMapMarkers = Static.ActiveMapMarkerSelections.ConvertAll(it => it.GetNew());
        }
        else if (Static.ActivePathPointSelections.Count > 0)
        {
            Tools.WarningMessage(STR.PathPointsCannotBeCopied);
        }
        else if (Static.ActivePOISelections.Count > 0)
        {
            Tools.WarningMessage(STR.POIsCannotBeCopied);
        }
        else
        {
            Tools.WarningMessage(STR.NoAnyMarkersSelected);
        }
    }

    public void duplicate()
    {
        // The work is deferred to the coroutine, which waits for the end of the frame before
        // reading the selection.
        StartCoroutine(DuplicateActiveSelectedMarkersCoroutine());
    }

    /// <summary>
    /// Duplicates only a single selected POI, or a single selected non-group Point marker. In every
    /// other case it just saves and refreshes.
    /// </summary>
    IEnumerator DuplicateActiveSelectedMarkersCoroutine()
    {
        yield return new WaitForEndOfFrame();
        if (Static.ActivePOISelections.Count == 1)
        {
            DuplicateActivePOI();
        }
        else if (Static.ActiveMapMarkerSelections.Count == 1 &&
                 Static.ActiveMapMarkerSelections[0].MarkerType == MarkerType.Point &&
                 !Static.ActiveMapMarkerSelections[0].IsGroupMarker)
        {
            DuplicateActiveMapMarker();
        }

        SceneListView.ActiveScene?.Save();
        Single.SingletonBase<MarkerListView>.Instance.UpdateView();
        GostergeModulu.Refresh();
    }

    private void DuplicateActiveMapMarker()
    {
        // The new data is added to the scene before its view is spawned. The new marker then
        // becomes the only selection, and its first point gets a move handler.
        MapMarkerData newData = Static.ActiveMapMarkerSelections[0].GetNew();

        SceneListView.ActiveScene.MapData.MapMarkers.Add(newData);

        var newMarkerView = SpawnPointMarker(newData);
        DeselectAll();
        newMarkerView.Select();
        newMarkerView.Points[0].CreateMoveHandler();
    }

    private void DuplicateActivePOI()
    {
        // Looks up the stored POIData equal to the selection's converted form and duplicates that
        // entry. If none matches, nothing is created, but the presentation is still saved.
        POIData tempFoundPOI = null;
        POIData markerToFind = Static.ActivePOISelections[0].ConvertToPOI();
        foreach (POIData poiData in Static.ActivePresent.POIs)
        {
            if (poiData.Equals(markerToFind))
            {
                tempFoundPOI = poiData;
                break;
            }
        }

        if (tempFoundPOI != null)
        {
            POIData newData = tempFoundPOI.GetNew();
            var newMarkerView = StartMapMarkerDrawPOI(newData);
            Static.ActivePresent.POIs.Add(newData);

            DeselectAll();
            newMarkerView.Select();
            newMarkerView.Points[0].CreateMoveHandler();
        }

        Static.ActivePresent?.Save();
    }

    public void yapistir()
    {
        // Adds a GetNew result for each clipboard entry that the scene does not already contain,
        // by MapMarkerData equality; entries equal to an existing marker are counted and skipped.
        // Example: with 3 clipboard entries of which 1 is already present, 2 are added and the
        // scene is saved; with all 3 present, only the warning appears.
        if (!SceneListView.ActiveScene.TryToEdit) return;
        if (Static.CopiedMapMarkers.Count > 0)
        {
            int successfulPasteCount = 0;
            int alreadyExistsInThisTitle = 0;
            foreach (MapMarkerData sp in Static.CopiedMapMarkers)
            {
                if (!SceneListView.ActiveScene.MapData.MapMarkers.Contains(sp))
                {
                    SceneListView.ActiveScene.MapData.MapMarkers.Add(sp.GetNew());
                    successfulPasteCount++;
                }
                else
                {
                    alreadyExistsInThisTitle++;
                }
            }

            if (successfulPasteCount > 0)
            {
                SceneListView.ActiveScene.Save();
                // After saving, the selection is reset and the views refreshed. Then the scene
                // markers equal to clipboard entries, found by Intersect and so again by equality,
                // are selected.
                SceneListView.ActiveScene.MapData.MapMarkers.ForEach(it => it.SetSelected(false));
                SingletonBase<EditorHaritaModulu>.Refresh();
                Single.SingletonBase<MarkerListView>.Instance.UpdateView();
                SceneListView.ActiveScene.MapData.MapMarkers.Intersect(Static.CopiedMapMarkers).ToList()
                    .ForEach(it => it.SetSelected(true));
                GostergeModulu.Refresh();
            }
            else
            {
                Tools.WarningMessage(STR.AllMarkersOnClipboardAlreadyExistInTheTitle);
            }
        }
    }

    public MapMarkerData ImportNamedMarker(XGeometry namedMarker, bool draw = true, bool saveToCache = true)
    {
        // With draw false, the data is only appended to the scene. With draw true, it is built
        // through the same path as interactive drawing: originatedHitPoint is set before each
        // StartMapMarkerDraw or NoktaOlusturOnaylandi call, because both read it.
        var data = namedMarker.ToMapMarker();
        data.ParentScene = SceneListView.ActiveScene;
        if (draw)
        {
            if (data.MarkerType == MarkerType.Point)
            {
                originatedHitPoint = new Vector3(data.Coordinates[0].x, 0f, data.Coordinates[0].y);
                mapMarkerInDraw = StartMapMarkerDraw(originatedHitPoint, data);
                mapMarkerInDraw.FinishMapMarkerDraw(saveToCache, true);
            }
            else
            {
                originatedHitPoint = new Vector3(data.Coordinates[0].x, 0f, data.Coordinates[0].y);
                mapMarkerInDraw = StartMapMarkerDraw(originatedHitPoint, data);

                if (data.MarkerType == MarkerType.Path)
                {
                    // A path takes every coordinate after the first.
                    for (int i = 1; i < data.Coordinates.Count; i++)
                    {
                        originatedHitPoint = new Vector3(data.Coordinates[i].x, 0f, data.Coordinates[i].y);
                        NoktaOlusturOnaylandi();
                    }
                }
                else if (data.MarkerType == MarkerType.Polygon)
                {
                    // A polygon stops one short of the end. With 5 coordinates, index 0 comes from
                    // StartMapMarkerDraw and indices 1 to 3 from this loop, so index 4 is not
                    // added.
                    for (int i = 1; i < data.Coordinates.Count - 1; i++)
                    {
                        originatedHitPoint = new Vector3(data.Coordinates[i].x, 0f, data.Coordinates[i].y);
                        NoktaOlusturOnaylandi();
                    }
                }

                // Paths and polygons always finish with both flags true; saveToCache only affects
                // the Point branch.
                mapMarkerInDraw.FinishMapMarkerDraw(true, true);
            }
        }
        else
        {
            SceneListView.ActiveScene.MapData.MapMarkers.Add(data);
        }

        return data;
    }

    /// <summary>
    /// Builds a display-only marker with a random colour and finishes it with both flags false. One
    /// point gives a Point; otherwise the shape is a Polygon when its first and last points are
    /// equal, and a Path when they differ. Only one Nokta is created, at GetOrigin3D. The data is
    /// read before FinishMapMarkerDraw and then returned.
    /// </summary>
    public MapMarkerData ShowNamedMarker(XGeometry namedMarker)
    {
        Color colorRandom = new RandomColor(0.5f);

        if (namedMarker.Points.Count == 1)
        {
            originatedHitPoint = new Vector3(namedMarker.Points[0].x, 0, namedMarker.Points[0].y);
            mapMarkerInDraw = StartMapMarkerDraw(originatedHitPoint, new MapMarkerData()
            {
                Name = namedMarker.ParentPlacemarkName,
                MarkerType = MarkerType.Point,
                Color = colorRandom
            });
            var result = mapMarkerInDraw.MapMarkerData;
            mapMarkerInDraw.FinishMapMarkerDraw(false, false);
            return result;
        }
        else
        {
            bool isLastPointEqualsToFirstPoint =
                namedMarker.Points[0].Equals(namedMarker.Points[namedMarker.Points.Count - 1]);
            originatedHitPoint = namedMarker.GetOrigin3D();
            mapMarkerInDraw = StartMapMarkerDraw(originatedHitPoint, new MapMarkerData()
            {
                Name = namedMarker.ParentPlacemarkName,
                MarkerType = isLastPointEqualsToFirstPoint ? MarkerType.Polygon : MarkerType.Path,
                Color = colorRandom
            });
            var result = mapMarkerInDraw.MapMarkerData;
            mapMarkerInDraw.FinishMapMarkerDraw(false, false);
            return result;
        }
    }

    public void tiklandi_eksi_gosterge_boyutu()
    {
        // 0.9 and 1.1 are the factors passed for one step down and one step up;
        // HandleKeyboardControllers calls these two methods for Ctrl plus mouse wheel.
        OtomatikBoyut.degistir_gosterge_boyutu(0.9f);
    }

    public void tiklandi_arti_gosterge_boyutu()
    {
        OtomatikBoyut.degistir_gosterge_boyutu(1.1f);
    }

    /// <summary>
    /// Sorts the scene's markers into buckets by type and spawns paths first, then points, then
    /// polygons. Group points go to groupPinFactory instead of getting a marker view. Types other
    /// than these three, such as PathPoint, are not spawned here; path points come from their path
    /// in SpawnPathMarker.
    /// </summary>
    private void BasliktakiGostergeleriYukle()
    {
        List<MapMarkerData> Path = new List<MapMarkerData>();
        List<MapMarkerData> Polygon = new List<MapMarkerData>();
        List<MapMarkerData> Point = new List<MapMarkerData>();

        foreach (MapMarkerData gosterge in SceneListView.ActiveScene.MapData.MapMarkers)
        {
            switch (gosterge.MarkerType)
            {
                case MarkerType.Path:
                    Path.Add(gosterge);
                    break;
                case MarkerType.Polygon:
                    Polygon.Add(gosterge);
                    break;
                case MarkerType.Point:
                    Point.Add(gosterge);
                    break;
            }
        }

        foreach (MapMarkerData gostergeCizgisel in Path)
            SpawnPathMarker(gostergeCizgisel);
        Path.Clear();

        foreach (MapMarkerData gostergeNoktasal in Point)
        {
            if (gostergeNoktasal.IsGroupMarker)
            {
                groupPinFactory.CreateEntityFromMapMarker(gostergeNoktasal);
            }
            else
            {
                SpawnPointMarker(gostergeNoktasal);
            }
        }

        Point.Clear();

        foreach (MapMarkerData gostergeBolgesel in Polygon)
            SpawnPolygonMarker(gostergeBolgesel);
        Polygon.Clear();
    }

    private void SpawnPathMarker(MapMarkerData gosterge_cizgisel)
    {
        // The first coordinate becomes the marker's first Nokta through StartMapMarkerDraw; each
        // later coordinate gets a Nokta placed at local x/z under the marker.
        MapMarker tmpMarkerCizgisel = StartMapMarkerDraw(
            new Vector3(gosterge_cizgisel.Coordinates[0].x, 0, gosterge_cizgisel.Coordinates[0].y),
            gosterge_cizgisel);

        for (int i = 1; i < gosterge_cizgisel.Coordinates.Count; i++)
        {
            Vector2 pos = gosterge_cizgisel.Coordinates[i];

            Nokta createdNokta = Instantiate(noktaTaslagi, tmpMarkerCizgisel.transform);
            createdNokta.transform.localPosition = new Vector3(pos.x, 0, pos.y);
            createdNokta.Initialize(tmpMarkerCizgisel);
            tmpMarkerCizgisel.AddPoint(createdNokta);
        }

        tmpMarkerCizgisel.FinishMapMarkerDraw(false, false);

        // Path points are separate markers built from PathPoints. Each is reparented under the
        // path while keeping its world position, listed in MarkersOnPath and given its converted
        // data.
        foreach (PathPointData pathNode in gosterge_cizgisel.PathPoints)
        {
            var gostergeNoktasal = pathNode.ToMapMarker();
            gostergeNoktasal.ParentMapMarker = tmpMarkerCizgisel;
            MapMarker tmpKilometreTasi = StartMapMarkerDraw(new Vector3(gostergeNoktasal.Coordinates[0].x, 0,
                    gostergeNoktasal.Coordinates[0].y),
                gostergeNoktasal);
            tmpKilometreTasi.ParentMarker = tmpMarkerCizgisel;

            tmpKilometreTasi.FinishMapMarkerDraw(false, false);

            tmpKilometreTasi.transform.SetParent(tmpMarkerCizgisel.transform, true);
            tmpMarkerCizgisel.MarkersOnPath.Add(tmpKilometreTasi);
            tmpKilometreTasi.MapMarkerData = gostergeNoktasal;
        }

        // Raises OnAltitudeChanged with the current MarkerScaleRatio once the path and its points
        // exist.
        EventManager.OnAltitudeChanged?.Invoke(OtomatikBoyut.MarkerScaleRatio);
    }

    private MapMarker SpawnPointMarker(MapMarkerData gosterge_noktasal)
    {
        // Single-coordinate marker: it is drawn and finished without saving, then its
        // MapMarkerData is set to the passed instance.
        MapMarker tmpMarkerNoktasal =
            StartMapMarkerDraw(new Vector3(gosterge_noktasal.Coordinates[0].x, 0, gosterge_noktasal.Coordinates[0].y),
                gosterge_noktasal);

        tmpMarkerNoktasal.FinishMapMarkerDraw(false, false);
        tmpMarkerNoktasal.MapMarkerData = gosterge_noktasal;
        return tmpMarkerNoktasal;
    }

    private void SpawnPolygonMarker(MapMarkerData gosterge_bolgesel)
    {
        // Only the first coordinate is placed. StartMapMarkerDraw adds a Nokta there, and a second
        // Nokta is instantiated at the same x/z, here given as a world position through
        // Instantiate's position argument.
        MapMarker tmpMarkerBolgesel =
            StartMapMarkerDraw(
                new Vector3(gosterge_bolgesel.Coordinates[0].x, 0, gosterge_bolgesel.Coordinates[0].y),
                gosterge_bolgesel);

        Vector2 pos = gosterge_bolgesel.Coordinates[0];
        Nokta createdNokta = Instantiate(noktaTaslagi, new Vector3(pos.x, 0, pos.y), Quaternion.identity,
            tmpMarkerBolgesel.transform);
        createdNokta.Initialize(tmpMarkerBolgesel);
        tmpMarkerBolgesel.AddPoint(createdNokta);

        tmpMarkerBolgesel.FinishMapMarkerDraw(false, false);
        tmpMarkerBolgesel.MapMarkerData = gosterge_bolgesel;
    }

    public void Sabit_Pinleri_Cizdir()
    {
        // Clears the static ActivePOIs list and draws one view per POI of the active presentation;
        // with no presentation, it only logs.
        ActivePOIs.Clear();
        if (Static.ActivePresent != null)
        {
            foreach (POIData poiData in Static.ActivePresent.POIs)
            {
                ActivePOIs.Add(StartMapMarkerDrawPOI(poiData));
            }
        }
        else
        {
            Debug.Log("Veritabanı okunamadı");
        }
    }

    public MapMarker StartMapMarkerDrawPOI(POIData poiData)
    {
        // Converts the POI data to marker data, draws and finishes it without saving, and tags the
        // view "POI".
        MapMarkerData mapMarkerData = MapMarkerData.ConvertToMapMarkerData(poiData);

        MapMarker created = StartMapMarkerDraw(new Vector3(poiData.Coordinate.x, 0, poiData.Coordinate.y),
            mapMarkerData);
        created.FinishMapMarkerDraw(false, false);
        created.MapMarkerData = mapMarkerData;

        created.tag = "POI";

        return created;
    }

    void Update()
    {
        // Skips everything while a panel or warning window is open. A left press is recorded only
        // when the mouse is not over UI, so release checks measure distance from a press on the
        // map. Then drawing, shortcuts and one slice of marker resizing run in that order.
        if (panelMesgul) return;
        if (UyariPenceresi.aktif != null) return;
        if (fareSerbestmi() && Input.GetMouseButtonDown(0)) tiklamaNoktasi = Input.mousePosition;

        cizimGuncelle();
        HandleKeyboardControllers();
        Update_OtomatikBoyut();
    }

    private void HandleKeyboardControllers()
    {
        // Ctrl plus scroll resizes markers even with no scene; the letter and function-key
        // shortcuts need an active scene. With Ctrl: A selects all, C copies, X cuts, V pastes, D
        // duplicates. Without Ctrl: F focuses the first selection, F2 renames, Delete deletes,
        // Escape deselects. Each shortcut first checks IsInputFree, and a focused text field makes
        // the whole method return.
        if (!IsKeyboardCanBeUsed)
        {
            return;
        }

        if (Input.GetKey(KeyCode.LeftControl))
        {
            var mwheel = Input.mouseScrollDelta.y;
            // The float.Epsilon test skips frames with no wheel movement; the sign of the delta
            // picks a larger or smaller size.
            if (Math.Abs(mwheel) > float.Epsilon)
            {
                if (!IsInputFree())
                {
                    return;
                }

                if (mwheel > 0.0)
                {
                    tiklandi_arti_gosterge_boyutu();
                }
                else
                {
                    tiklandi_eksi_gosterge_boyutu();
                }
            }
        }

        if (SceneListView.ActiveScene != null)
        {
            if (Input.GetKey(KeyCode.LeftControl))
            {
                if (Input.GetKeyDown(KeyCode.A))
                {
                    if (!IsInputFree())
                    {
                        return;
                    }

                    tumunu_sec();
                }
                else if (Input.GetKeyDown(KeyCode.C))
                {
                    if (!IsInputFree())
                    {
                        return;
                    }

                    kopyala();
                }
                else if (Input.GetKeyDown(KeyCode.X))
                {
                    if (!IsInputFree())
                    {
                        return;
                    }

                    CutSelected();
                }
                else if (Input.GetKeyDown(KeyCode.V))
                {
                    if (!IsInputFree())
                    {
                        return;
                    }

                    yapistir();
                }
                else if (Input.GetKeyDown(KeyCode.D))
                {
                    if (!IsInputFree())
                    {
                        return;
                    }

                    duplicate();
                }
            }
            else
            {
                if (Input.GetKeyDown(KeyCode.F))
                {
                    if (!IsInputFree())
                    {
                        return;
                    }

                    moveCameraToSelectedMarker();
                }
                else if (Input.GetKeyDown(KeyCode.F2))
                {
                    if (!IsInputFree())
                    {
                        return;
                    }

                    adlandir();
                }
                else if (Input.GetKeyDown(KeyCode.Delete))
                {
                    if (!IsInputFree())
                    {
                        return;
                    }

                    sil();
                }
                else if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (!IsInputFree())
                    {
                        return;
                    }

                    DeselectAll();
                }
            }
        }
    }

    private void moveCameraToSelectedMarker()
    {
        // Reuses the list item's OnClick for the first selected marker; if it has no list item,
        // nothing happens.
        if (Static.ActiveMapMarkerSelections.Count == 0)
        {
            return;
        }

        MarkerListItemView selectedMapMarker = Static.ActiveMapMarkerSelections[0].MapMarkerBox;
        if (selectedMapMarker != null)
        {
            selectedMapMarker.OnClick();
        }
    }

    /// <summary>
    /// Scans every legacy InputField and every TextMeshPro input field in the scene, and returns
    /// false if any is focused. It searches the scene on each call, and callers reach it only after
    /// a shortcut key is detected.
    /// </summary>
    private static bool IsInputFree()
    {
        foreach (InputField inputField in FindObjectsOfType<InputField>())
        {
            if (inputField.isFocused)
            {
                return false;
            }
        }

        foreach (TMPro.TMP_InputField inputField in FindObjectsOfType<TMPro.TMP_InputField>())
        {
            if (inputField.isFocused)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Round-robin cursor into OtomatikBoyut.hepsi, used by Update_OtomatikBoyut.
    /// </summary>
    private int test_index = 0;

    /// <summary>
    /// Updates at most 15 size entries per frame, continuing where the last frame stopped. On
    /// reaching the end, it resets to 0, calls MapMarkerZone.Instance.Sifirla and keeps going in
    /// the same frame. Example: with 40 entries, the third frame updates 30 to 39, resets on its
    /// 11th step and updates 0 to 3 with the last four steps. With an empty list, every step
    /// resets, so Sifirla runs 15 times per frame.
    /// </summary>
    private void Update_OtomatikBoyut()
    {
        for (int i = 0; i < 15; i++)
        {
            if (OtomatikBoyut.hepsi.Count > test_index)
            {
                OtomatikBoyut.hepsi[test_index].boyutuGuncelle();
                test_index++;
            }
            else
            {
                test_index = 0;
                MapMarkerZone.Instance.Sifirla();
            }
        }
    }

    /// <summary>
    /// Stores the new state, then acts on it. BeginningMarker needs newMarkerData. Because
    /// StartMapMarkerDraw itself calls SetDrawStatus(WorkingOnMarker), harita_durum ends as
    /// WorkingOnMarker instead of BeginningMarker. A marker is returned only in the PathPoint case.
    /// </summary>
    public MapMarker SetDrawStatus(MapStatus yeniCizimDurumu, MapMarkerData newMarkerData = null)
    {
        harita_durum = yeniCizimDurumu;

        switch (harita_durum)
        {
            case MapStatus.ReadyForNewMarker:
            {
                // Ending a drawing clears the marker in progress and removes the preview segment;
                // the marker view itself is not destroyed here.
                mapMarkerInDraw = null;
                if (cizgi != null)
                {
                    cizgi.gameObject.SetActive(false);
                    Destroy(cizgi.gameObject);
                    cizgi = null;
                }

                fare_metni.SetActive(true);
                return null;
            }
            case MapStatus.BeginningMarker:
                // Path points are finished at once at originatedHitPoint and returned to the
                // caller; other types become mapMarkerInDraw and wait for more clicks.
                if (newMarkerData.MarkerType == MarkerType.PathPoint)
                {
                    return StartMapMarkerDraw(originatedHitPoint, newMarkerData).FinishMapMarkerDraw(false, false);
                }
                else
                {
                    mapMarkerInDraw = StartMapMarkerDraw(originatedHitPoint, newMarkerData);
                    return null;
                }
            case MapStatus.WorkingOnMarker:
            {
                if (cizgi == null)
                {
                    cizgi = Instantiate(cizgiTaslagi);
                }

                return null;
            }
        }

        return null;
    }

    private Nokta enYakinNoktayiBul(List<Nokta> testPoints)
    {
        // Refreshes originatedHitPoint through CastRay, then returns the point in testPoints
        // closest to it, comparing in MapOrigin-local space; an empty list gives null. There is no
        // distance limit. If CastRay fails, the distances are measured from the local origin.
        CastRay(out originatedHitPoint);

        if (testPoints.Count > 0)
        {
            Nokta result = testPoints[0];
            float distance = Mathf.Infinity;

            foreach (Nokta point in testPoints)
            {
                Vector3 pos = MapOrigin.InverseTransformPoint(point.transform.position);
                float tempDist = Vector3.Distance(originatedHitPoint, pos);
                if (tempDist < distance)
                {
                    distance = tempDist;
                    result = point;
                }
            }

            return result;
        }

        return null;
    }

    private void NoktaOlusturOnaylandi()
    {
        // Appends a Nokta to mapMarkerInDraw with originatedHitPoint as its local position under
        // the marker; the caller must set originatedHitPoint first.
        Nokta createdNokta = Instantiate(noktaTaslagi, mapMarkerInDraw.transform).Initialize(mapMarkerInDraw);
        createdNokta.transform.localPosition = originatedHitPoint;
        mapMarkerInDraw.AddPoint(createdNokta);
    }

    public MapMarker StartMapMarkerDraw(Vector3 originatedPosition, MapMarkerData mevcutGosterge)
    {
        // Creates a marker view under MapMarkersContainer at local zero, with one Nokta at
        // originatedPosition in marker-local space. It hides fare_metni and switches the state to
        // WorkingOnMarker. Every spawn and import helper in this class starts here.
        fare_metni.SetActive(false);

        MapMarker createdMapMarker = Instantiate(MapMarkerPrefab, MapMarkersContainer).Initialize(mevcutGosterge);
        createdMapMarker.transform.localPosition = Vector3.zero;

        Nokta createdNokta = Instantiate(noktaTaslagi, createdMapMarker.transform).Initialize(createdMapMarker);
        createdNokta.transform.localPosition = originatedPosition;

        createdMapMarker.AddPoint(createdNokta);
        SetDrawStatus(MapStatus.WorkingOnMarker, null);

        return createdMapMarker;
    }

    private void cizimGuncelle()
    {
        // Acts on harita_durum; BeginningMarker needs no per-frame work, because SetDrawStatus
        // moves on from it at once.
        switch (harita_durum)
        {
            case MapStatus.ReadyForNewMarker:
                if (cizim_serbestmi) update_YeniGostergeBekleniyor();
                break;
            case MapStatus.WorkingOnMarker:
                if (cizim_serbestmi) update_CizimBekleniyor();
                break;
        }
    }

    private void update_CizimBekleniyor()
    {
        // Handles one frame of drawing. A left release within 10 px of the press either adds a
        // point or closes the shape, depending on what is under the cursor and on whether the new
        // segment from the last point would cross the marker. A right press removes the last
        // point. Otherwise the preview segment follows the cursor. When CastRay fails, for
        // instance over UI, the preview segment is destroyed.
        if (CastRay(out originatedHitPoint))
        {
            if (Input.GetMouseButtonUp(0) && Vector3.Distance(tiklamaNoktasi, Input.mousePosition) <= 10f)
            {
                FindTargetCollider(out var targetCollider);

                // Tests the segment from the last placed point, converted to MapOrigin-local
                // space, to the current hit against the marker in progress.
                var mapMarkerIntersection = EditorHaritaModuluAraclari.IsIntersectingWithMapMarker(mapMarkerInDraw,
                    MapOrigin.InverseTransformPoint(
                        mapMarkerInDraw.Points[mapMarkerInDraw.Points.Count - 1].transform.position), originatedHitPoint);

                var colliderNoktaInterface = targetCollider != null ? targetCollider.GetComponent<Nokta>() : null;

                // Empty map, a collider that is not a point, and a point of another marker are
                // handled alike: a point is added if the marker has fewer than 3 points or the
                // segment crosses nothing; otherwise the click is ignored.
                if (targetCollider == null)
                {
                    if (mapMarkerInDraw.Points.Count < 3 || !mapMarkerIntersection)
                    {
                        NoktaOlusturOnaylandi();
                        return;
                    }
                }
                else if (colliderNoktaInterface == null)
                {
                    if (mapMarkerInDraw.Points.Count < 3 || !mapMarkerIntersection)
                    {
                        NoktaOlusturOnaylandi();
                        return;
                    }
                }
                else if (colliderNoktaInterface.MapMarker != mapMarkerInDraw)
                {
                    if (mapMarkerInDraw.Points.Count < 3 || !mapMarkerIntersection)
                    {
                        NoktaOlusturOnaylandi();
                        return;
                    }
                }
                else
                {
                    // Clicking the only point again finishes the marker as a Point, except while
                    // the toolbox's LineTool is active.
                    if (colliderNoktaInterface.MapMarker.Points.Count == 1 &&
                        colliderNoktaInterface.MapMarker.Points[0] == targetCollider.GetComponent<Nokta>())
                    {
                        if (_toolboxBehaviour != null && _toolboxBehaviour.ActiveTool is LineTool)
                        {
                            return;
                        }

                        mapMarkerInDraw.MapMarkerData.MarkerType = MarkerType.Point;
                        mapMarkerInDraw.FinishMapMarkerDraw();
                        return;
                    }
                    else if (colliderNoktaInterface.MapMarker.Points.Count > 2 &&
                             colliderNoktaInterface.MapMarker.Points[0] == targetCollider.GetComponent<Nokta>())
                    {
                        // Clicking the first point with at least 3 points closes a polygon, but
                        // only if the closing segment crosses nothing. Example: with exactly 2
                        // points, clicking the first one matches no branch here and does nothing.
                        if (!mapMarkerIntersection)
                        {
                            mapMarkerInDraw.MapMarkerData.MarkerType = MarkerType.Polygon;
                            // Shift turns the closed shape into a lasso: any unselected scene
                            // marker with at least one coordinate inside it is selected, and the
                            // drawn shape is destroyed instead of kept.
                            if ((Input.GetKey(KeyCode.LeftShift)) ||
                                (Input.GetKey(KeyCode.RightShift)))
                            {
                                var coordinates = mapMarkerInDraw.PointsToCoordinates();

                                foreach (var markerToFind in
                                         SceneListView.ActiveScene.MapData.MapMarkers.FindAll(it =>
                                             !Static.ActiveMapMarkerSelections.Contains(it)))
                                {
                                    foreach (Vector2 vector2 in markerToFind.Coordinates)
                                    {
                                        if (XMath.IsPointInPolygon(coordinates, vector2))
                                        {
                                            markerToFind.SetSelected(true);
                                            break;
                                        }
                                    }
                                }

                                Destroy(mapMarkerInDraw.gameObject);
                                SetDrawStatus(MapStatus.ReadyForNewMarker, null);
                                return;
                            }
                            else if ((Input.GetKey(KeyCode.LeftAlt)) ||
                                     (Input.GetKey(KeyCode.RightAlt)))
                            {
                                // Alt does the reverse over the current selection, deselecting
                                // markers with a coordinate inside; ToList copies the selection
                                // because SetSelected(false) may change it.
                                var coordinates = mapMarkerInDraw.PointsToCoordinates();

                                foreach (var markerToFind in Static.ActiveMapMarkerSelections.ToList())
                                {
                                    foreach (Vector2 vector2 in markerToFind.Coordinates)
                                    {
                                        if (XMath.IsPointInPolygon(coordinates, vector2))
                                        {
                                            markerToFind.SetSelected(false);
                                            break;
                                        }
                                    }
                                }

                                Destroy(mapMarkerInDraw.gameObject);
                                SetDrawStatus(MapStatus.ReadyForNewMarker, null);
                                return;
                            }

                            mapMarkerInDraw.FinishMapMarkerDraw();
                            return;
                        }
                    }
                    else if (colliderNoktaInterface.MapMarker.Points.Count > 1 &&
                             colliderNoktaInterface.MapMarker.Points[colliderNoktaInterface.MapMarker.Points.Count - 1] ==
                             colliderNoktaInterface)
                    {
                        // Clicking the last point, when there is more than one point, ends the
                        // marker as an open Path.
                        mapMarkerInDraw.MapMarkerData.MarkerType = MarkerType.Path;
                        mapMarkerInDraw.FinishMapMarkerDraw();
                        return;
                    }
                }
            }
            else if (Input.GetMouseButtonDown(1))
            {
                // Undo with the right button needs edit rights. When DeleteLastPoint returns
                // false, the drawing is abandoned.
                if (!SceneListView.ActiveScene.TryToEdit) return;
                if (!mapMarkerInDraw.DeleteLastPoint())
                {
                    SetDrawStatus(MapStatus.ReadyForNewMarker, null);
                    return;
                }
            }
            else if (mapMarkerInDraw != null)
            {
                if (cizgi == null)
                {
                    cizgi = Instantiate(cizgiTaslagi);
                }

                // Both ends are in world space: the last point's transform position, and the
                // cursor hit converted back out of MapOrigin-local space.
                cizgi.UpdateLine(mapMarkerInDraw.Points[mapMarkerInDraw.Points.Count - 1].transform.position,
                    MapOrigin.TransformPoint(originatedHitPoint), mapMarkerInDraw.MapMarkerData);
            }
        }
        else if (cizgi != null)
        {
            cizgi.gameObject.SetActive(false);
            Destroy(cizgi.gameObject);
            cizgi = null;
        }
    }

    public void OnClicked_CopyCamera()
    {
        // Copies the forced camera if one is set, otherwise the position
        // GetCameraTransformForScene would pick, so the clipboard always holds a concrete
        // position.
        if (SceneListView.ActiveScene.MapData.ForcedCamera != Vector3.zero)
        {
            Clipboard.Copy(new CameraData()
            {
                Position = SceneListView.ActiveScene.MapData.ForcedCamera
            });
        }
        else
        {
            var camTransform = GetCameraTransformForScene(SceneListView.ActiveScene);
            Clipboard.Copy(new CameraData()
            {
                Position = camTransform
            });
        }
    }

    public void OnClicked_PasteCamera()
    {
        // Pasting stores the position as ForcedCamera, which switches the scene to a custom camera
        // unless the pasted position is zero, then moves the camera there.
        if (!SceneListView.ActiveScene.TryToEdit) return;

        SceneListView.ActiveScene.MapData.ForcedCamera = Clipboard.Paste<CameraData>().Position;
        SceneListView.ActiveScene.Save();
        OnClicked_GotoSceneCamera();
    }

    public GameObject CameraFunctionsPanel;
    public LeanToggle CameraControlToggle;

    public void OnClicked_CameraControlToggle()
    {
        // Reads On after the toggle has changed, so On selects the automatic camera.
        if (CameraControlToggle.On)
        {
            OnClicked_UseAutoSceneCamera();
        }
        else
        {
            OnClicked_UseCustomSceneCamera();
        }
    }

    public void OnClicked_CameraPositionSet()
    {
        Popup.New().Text(STR.CustomSceneCameraSet).Background(Popup.SuccessColor)
            .Icon(RuntimeAssets.Instance.Success)
            .Pop();
    }

    public void OnClicked_UseAutoSceneCamera()
    {
        if (!SceneListView.ActiveScene.TryToEdit) return;
        // The automatic camera is only allowed with at least one marker, since
        // GetCameraTransformForScene frames the markers; without markers, it warns and forces the
        // toggle off.
        if (SceneListView.ActiveScene.MapData.MapMarkers.Count > 0)
        {
            SceneListView.ActiveScene.MapData.ForcedCamera = Vector3.zero;
            // The cached entry for this presentation id is removed after each camera change.
            MapCacheData.Get().RemoveCachedPresentationID(Static.ActivePresent.Id);
            SceneListView.ActiveScene.Save();
        }
        else
        {
            Tools.WarningMessage(STR.CannotUseAutoCamera);
            CameraControlToggle.TurnOff();
            return;
        }

        CameraControlToggle.TurnOn();
    }

    public void OnClicked_GotoSceneCamera()
    {
        EditorCamera.Instance.MoveToTarget(GetCameraTransformForScene(SceneListView.ActiveScene));
    }

    public void OnClicked_UseCustomSceneCamera()
    {
        if (!SceneListView.ActiveScene.TryToEdit) return;
        // Stores the current editor camera as ForcedCamera. A camera at exactly Vector3.zero would
        // read as automatic, since zero is the unset value.
        SceneListView.ActiveScene.MapData.ForcedCamera = EditorCamera.Instance.GetCameraTransform();
        MapCacheData.Get().RemoveCachedPresentationID(Static.ActivePresent.Id);
        SceneListView.ActiveScene.Save();
        CameraControlToggle.TurnOff();
    }

    public void SetStartCamera()
    {
        // Presentation-wide start camera, used by GetCameraTransformForScene and onRefresh when a
        // scene has no forced camera and no markers. It is saved only after confirmation.
        if (!Static.ActivePresent.TryToEdit)
        {
            return;
        }

        Tools.ConfirmPromptV1(STR.AskUserIfWantsToSetStartCamera, () =>
        {
            Static.ActivePresent.StartCam = EditorCamera.Instance.GetCameraTransform();
            MapCacheData.Get().RemoveCachedPresentationID(Static.ActivePresent.Id);
            Static.ActivePresent.Save();
            Tools.WarningMessage(STR.CameraPositionSaved);
        });
    }

    public void CopyAsWebJson()
    {
        // Builds the web form of the presentation under a loading screen, serializes it with
        // JsonUtility and puts it on the system clipboard through a TextEditor select-all and
        // copy.
        Tools.BigLoading("Çevrimiçi versiyon üretiliyor", () =>
        {
            Static.ActivePresent.GetForWeb(presentationWebData =>
            {
                TextEditor temp = new TextEditor
                {
                    text = JsonUtility.ToJson(presentationWebData, FileManager.json_beautify)
                };
                temp.SelectAll();
                temp.Copy();
            });
        });
    }

    public Vector3 GetCameraTransformForScene(SceneData sceneData)
    {
        // Order of choice: forced camera, then a camera fitted to the scene's markers, then the
        // presentation start camera, then the user default. At each step a zero vector counts as
        // unset.
        if (sceneData.MapData.ForcedCamera == Vector3.zero)
        {
            if (sceneData.MapData.MapMarkers.Count > 0)
            {
                return EditorHaritaModuluAraclari.GetCameraTransformForMarkers(sceneData.MapData.MapMarkers);
            }
            else if (Static.ActivePresent.StartCam != Vector3.zero)
            {
                return Static.ActivePresent.StartCam;
            }

            return Tools.GetUserConfig().DefaultStartCamera;
        }

        return sceneData.MapData.ForcedCamera;
    }

    public void referans_ekle()
    {
        // Opens a single-file picker limited to jpg, jpeg and png; a cancelled dialog returns no
        // paths and nothing happens.
        string[] filter = StandaloneFileBrowser.OpenFilePanel(STR.ReferenceImage, "",
            new[] { new ExtensionFilter(STR.Image, "jpg", "jpeg", "png") }, false);
        if (filter != null && filter.Length > 0)
        {
            onaylandi_referans_ekle(filter[0]);
        }
    }

    public ReferansDuzlemi prefab_referans_duzlemi;

    public void onaylandi_referans_ekle(string url)
    {
        // Places the reference plane 0.1 units above world y zero, rotated 90 degrees about X so
        // it lies flat on the map, under MapMarkersContainer, then passes the file path to
        // Hazirla.
        Instantiate(prefab_referans_duzlemi,
            Vector3.up * 0 + Vector3.up * 0.1f,
            Quaternion.Euler(90, 0, 0), MapMarkersContainer).Hazirla(url);
        GostergeModulu.Refresh();
    }

    public void referans_resim_sil()
    {
        // Removes only the first ReferansDuzlemi found. It is deactivated first because Destroy
        // takes effect only at the end of the frame.
        ReferansDuzlemi referans_resim = FindObjectOfType<ReferansDuzlemi>();
        if (referans_resim != null)
        {
            referans_resim.gameObject.SetActive(false);
            Destroy(referans_resim.gameObject);
        }

        GostergeModulu.Refresh();
    }

    private void update_YeniGostergeBekleniyor()
    {
        // Idle-state handling. A left release within 3 px of the press either clicks a point or
        // clears the selection. A right press starts a new marker, or inserts a path point when
        // one path is selected. Hovering with one path selected moves the cursor marker imlec onto
        // that path.
        if (panelMesgul || !fareSerbestmi()) return;

        if (CastRay(out originatedHitPoint))
        {
            if (Input.GetMouseButtonUp(0) && Vector3.Distance(Input.mousePosition, tiklamaNoktasi) <= 3f)
            {
                FindTargetCollider(out var targetCollider);

                // A point under the cursor passes the click to its marker data; anything else,
                // including no collider at all, clears the selection.
                if (targetCollider != null)
                {
                    Nokta point = targetCollider.GetComponent<Nokta>();
                    if (point != null)
                    {
                        point.MapMarker.MapMarkerData.tiklandi();
                    }
                    else
                    {
                        DeselectAll();
                    }
                }
                else
                {
                    DeselectAll();
                }
            }
            else if (Input.GetMouseButtonDown(1))
            {
                if (!SceneListView.ActiveScene.TryToEdit) return;
                // Without a single selected path, a right-click starts a marker of type
                // aktif_cizim_modu with the editor's default colours at the last hit.
                if (!EditorHaritaModuluAraclari.IsSinglePathSelected())
                {
                    SetDrawStatus(MapStatus.BeginningMarker, new MapMarkerData()
                    {
                        MarkerType = aktif_cizim_modu,
                        Color = SingletonBase<EditorAyarlari>.Instance.DefaultMarkerColor,
                        OutlineColor = SingletonBase<EditorAyarlari>.Instance.DefaultOutlineColor
                    });
                }
                else if (EditorHaritaModuluAraclari.IsSinglePathSelected() && originatedPointOnLine !=
                    Vector2.zero)
                {
                    // The path point goes at the position projected by the hover branch, not at
                    // the raw hit. It is reparented under the path while keeping its world
                    // position, null entries are dropped from MarkersOnPath before it is added,
                    // and the path saves with Save(false).
                    originatedHitPoint = new Vector3(originatedPointOnLine.x, 0, originatedPointOnLine.y);
                    MapMarker point = SetDrawStatus(MapStatus.BeginningMarker, new MapMarkerData()
                    {
                        MarkerType = MarkerType.PathPoint,
                        ParentMapMarker = Static.ActiveMapMarkerSelections[0].MapMarker
                    });
                    point.ParentMarker = Static.ActiveMapMarkerSelections[0].MapMarker;
                    point.FinishMapMarkerDraw(true, false);
                    point.transform.SetParent(Static.ActiveMapMarkerSelections[0].MapMarker.transform, true);
                    Static.ActiveMapMarkerSelections[0].MapMarker.MarkersOnPath
                        .RemoveAll(s => s == null);
                    Static.ActiveMapMarkerSelections[0].MapMarker.MarkersOnPath.Add(point);
                    Static.ActiveMapMarkerSelections[0].MapMarker.Save(false);
                }
            }
            else if (EditorHaritaModuluAraclari.IsSinglePathSelected())
            {
                // Projects the hit onto the selected path, so the cursor marker follows the line.
                originatedPointOnLine = EditorHaritaModuluAraclari.GetClosestPoint(
                    Static.ActiveMapMarkerSelections[0].MapMarker,
                    new Vector2(originatedHitPoint.x, originatedHitPoint.z));
                //imleci cizgi üzerine taşı.
                imlec.transform.localPosition = new Vector3(originatedPointOnLine.x, 0, originatedPointOnLine.y);
                imlec.gameObject.SetActive(true);

                //uzaksa her şeyi sil.
                if (Vector3.Distance(new Vector3(originatedHitPoint.x, imlec.transform.localPosition.y,
                        originatedHitPoint.z), imlec.transform.localPosition) >
                    50f * OtomatikBoyut.MarkerScaleRatio)
                {
                    // Farther than 50 × MarkerScaleRatio from the line, the projection is dropped
                    // and the cursor marker hidden; with a ratio of 0.2, the limit is 10 units.
                    // Copying imlec's y into the hit makes the distance ignore height.
                    originatedPointOnLine = Vector2.zero;
                    imlec.gameObject.SetActive(false);
                }
            }
            else
            {
                imlec.gameObject.SetActive(false);
            }
        }
    }

    private bool CastRay(out Vector3 collisionPoint)
    {
        // Returns false with a zero point when UI, an inspect window or a ray blocker is under the
        // cursor, or when the physics ray hits nothing. On a hit, the point is converted to
        // MapOrigin-local space and flattened to y 0, which is the form every drawing method
        // stores.
        if (!IsRaycastResultEmpty())
        {
            collisionPoint = Vector3.zero;
            return false;
        }

        if (Physics.Raycast(EditorCamera.Instance.Camera.ScreenPointToRay(Input.mousePosition), out var hitInfo))
        {
            var localPos = MapOrigin.InverseTransformPoint(hitInfo.point);
            collisionPoint = new Vector3(localPos.x, 0, localPos.z);
            return true;
        }

        collisionPoint = Vector3.zero;
        return false;
    }

    private void FindTargetCollider(out Collider targetCollider)
    {
        // Without Ctrl, this is the collider under the cursor from a physics raycast. With either
        // Ctrl key, it is the collider of the nearest Nokta in the scene, so a click snaps to a
        // point at any distance. The Ctrl path also refreshes originatedHitPoint.
        if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
        {
            if (Physics.Raycast(EditorCamera.Instance.Camera.ScreenPointToRay(Input.mousePosition), out var hitInfo))
            {
                targetCollider = hitInfo.collider;
            }
            else
            {
                targetCollider = null;
            }
        }
        else
        {
            Nokta enyakinNokta =
                enYakinNoktayiBul(FindObjectsOfType<Nokta>().ToList());

            targetCollider = enyakinNokta != null ? enyakinNokta.GetComponent<Collider>() : null;
        }
    }

    private bool fareSerbestmi()
    {
        // With the toolbox on, only CursorSelectionTool, MagicTool and LineTool let the mouse
        // through, and all three then use IsRaycastResultEmpty; any other active tool blocks map
        // clicks. The tool behaviour is fetched once and kept in _toolboxBehaviour.
        if (ToolboxBehaviourHelper.IsOn)
        {
            if (_toolboxBehaviour == null)
            {
                _toolboxBehaviour = toolboxBehaviourHelper.GetToolBehaviour();
            }

            if (_toolboxBehaviour.ActiveTool is CursorSelectionTool)
            {
                return IsRaycastResultEmpty();
            }
            else if (_toolboxBehaviour.ActiveTool is MagicTool)
            {
                //passthrough
            }
            else if (_toolboxBehaviour.ActiveTool is LineTool)
            {
                //passthrough
            }
            else
            {
                return false;
            }
        }


        return IsRaycastResultEmpty();
    }

    public bool IsKeyboardCanBeUsed
    {
        // Shortcuts are off while any inspect window or ray blocker is open.
        get
        {
            if (InspectWindow.TotalWindowCount != 0)
            {
                return false;
            }

            if (RayBlocker.Count != 0)
            {
                return false;
            }

            return true;
        }
    }

    private bool IsRaycastResultEmpty()
    {
        // True only when no inspect window or ray blocker is open and the GraphicRaycaster finds
        // no UI element under the mouse. Fresh pointer data and a fresh result list are created on
        // every call.
        m_pointerEventData = new PointerEventData(eventSystem);
        m_pointerEventData.position = Input.mousePosition;
        _results = new List<RaycastResult>();

        graphicRaycaster.Raycast(m_pointerEventData, _results);

        if (InspectWindow.TotalWindowCount != 0)
        {
            return false;
        }

        if (RayBlocker.Count != 0)
        {
            return false;
        }

        return _results.Count == 0;
    }

    /// <summary>
    /// True from the start of a marker until the state returns to ReadyForNewMarker.
    /// </summary>
    public bool IsDrawingLine => mapMarkerInDraw != null;

    private List<RaycastResult> _results;

    #region Implementation of IPinDrawHandler

    /// <summary>
    /// Filled by fareSerbestmi; the LineTool check in update_CizimBekleniyor sees null until
    /// fareSerbestmi has run with the toolbox on.
    /// </summary>
    private ToolBoxBehaviour _toolboxBehaviour;

    public MapMarker DrawPinAtCursorPosition()
    {
        // If CastRay fails, collisionPoint is zero and the pin is placed at the map origin, so
        // callers check CanDrawPinAtCursorPosition first.
        CastRay(out var collisionPoint);
        return DrawPinAtPosition(collisionPoint);
    }

    public MapMarker DrawPinAtPosition(Vector3 position)
    {
        // Builds a one-coordinate Point from position's x/z, instantiates the view while keeping
        // its world position, and lets CreateDot place, finish and register it in the scene.
        MapMarkerData data = new MapMarkerData()
        {
            MarkerType = MarkerType.Point,
            Coordinates = new List<Vector2>()
            {
                new Vector2()
                {
                    x = position.x,
                    y = position.z
                }
            }
        };

        MapMarker markerView = Instantiate(MapMarkerPrefab, MapMarkersContainer, true).Initialize(data);

        CreateDot(position, markerView);
        return markerView;
    }

    public MapMarker DrawPinAtCursorPosition(MapMarkerData mapMarkerData)
    {
        // Same as the parameterless overload, but fills the caller's data, replacing its
        // Coordinates with the cursor hit.
        CastRay(out var collisionPoint);

        mapMarkerData.Coordinates = new List<Vector2>()
        {
            new Vector2()
            {
                x = collisionPoint.x,
                y = collisionPoint.z
            }
        };

        MapMarker markerView = Instantiate(MapMarkerPrefab, MapMarkersContainer, true).Initialize(mapMarkerData);
        CreateDot(collisionPoint, markerView);
        return markerView;
    }

    private void CreateDot(Vector3 originatedPosition, MapMarker mapMarker)
    {
        // Unlike StartMapMarkerDraw, the Nokta is parented to MapOrigin, so originatedPosition is
        // used directly as MapOrigin-local. The marker is finished with save true before its data
        // is appended to the scene's marker list.
        Nokta dot = Instantiate(noktaTaslagi, MapOrigin);
        dot.transform.localPosition = originatedPosition;
        dot.Initialize(mapMarker);

        mapMarker.AddPoint(dot);
        mapMarker.FinishMapMarkerDraw(true, false);

        SceneListView.ActiveScene.MapData.MapMarkers.Add(mapMarker.MapMarkerData);
    }

    public bool CanDrawPinAtCursorPosition()
    {
        // Pins need an active, editable scene and no UI under the cursor.
        if (SceneListView.ActiveScene == null || !SceneListView.ActiveScene.TryToEdit) return false;
        return IsRaycastResultEmpty();
    }

    #endregion

    #region Implementation of ISelectionHandler

    public void ClearSelections()
    {
        DeselectAll();
    }

    public bool FindSelectableAtCursorPosition(out ISelectable selectable)
    {
        if (CanSelect() && Physics.Raycast(EditorCamera.Instance.Camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
        {
            // Takes the MapMarker from the hit collider's parent, so only colliders on a direct
            // child of a marker view count.
            selectable = hit.collider.transform.parent.GetComponent<MapMarker>();
            return selectable != null;
        }

        selectable = null;
        return false;
    }

    public bool FindSelectableAtNearCursorPosition(out ISelectable selectable)
    {
        if (CanSelect())
        {
            // Falls back to the nearest Nokta anywhere in the scene when nothing is directly under
            // the cursor, so it finds something whenever any point exists.
            if (FindSelectableAtCursorPosition(out var temp))
            {
                selectable = temp;
                return true;
            }

            Nokta closestMarker = enYakinNoktayiBul(FindObjectsOfType<Nokta>().ToList());
            ISelectable result = null;
            if (closestMarker != null)
            {
                result = closestMarker.MapMarker;
            }

            selectable = result;
            return result != null;
        }

        selectable = null;
        return false;
    }

    public bool CanSelect()
    {
        // Selection is off while an inspect window or ray blocker is open, or while BlockSelection
        // is set.
        if (InspectWindow.TotalWindowCount != 0)
        {
            return false;
        }

        if (RayBlocker.Count != 0)
        {
            return false;
        }

        if (BlockSelection)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Static switch that stops all selection through CanSelect while it is true.
    /// </summary>
    public static bool BlockSelection;

    public bool TryLeavingSelection()
    {
        // Keeps the selection while the path cursor imlec is shown, so hovering near a selected
        // path does not drop it. Otherwise it clears the selection only where a pin could be
        // drawn.
        if (imlec.isActiveAndEnabled) return false;

        if (CanDrawPinAtCursorPosition())
        {
            ClearSelections();
            return true;
        }

        return false;
    }

    #endregion

    #region Implementation of ILineDrawHandler

    /// <summary>
    /// Reference transform for the local coordinates used here: CastRay converts hits into its
    /// space, and drawing converts them back out of it.
    /// </summary>
    public Transform MapOrigin => MapStreamer.Instance.Origin;
    public const string Key_xc12 = "KEY_PLACEHOLDER";

    #endregion

    public void OnPinCreated(MapMarker data)
    {
        // Treats a new pin as clicked, then opens the creation helper for shape, text and image
        // elements.
        data.MapMarkerData.tiklandi();
        if (data.MapMarkerData.IsShapeElement || data.MapMarkerData.IsTextElement || data.MapMarkerData.IsImageElement)
        {
            EditorHaritaModulu.Instance.CreatePinHelper(data.MapMarkerData);
        }
    }

    /// <summary>
    /// Hidden by StartMapMarkerDraw and shown again by SetDrawStatus(ReadyForNewMarker).
    /// </summary>
    public GameObject fare_metni;
}
