/*
 * Map marker view. Initialize (editor or viewer) or PresentationInitialize (presenter) binds a
 * MapMarkerData and refreshes the text, shape and image sub-views, and SetColor passes a colour on
 * to each of them. Scaling comes from OtomatikBoyut: the starting localScale is multiplied by
 * MarkerScaleRatio, except for markers set up by the presenter. EventManager camera-stop and
 * scene-change events drive pulsing outlines for size-effect markers outside the editor and the
 * removal of presenter markers; these handlers are subscribed in Awake and removed in OnDestroy.
 * Pressing W on a selected single-coordinate marker toggles a move-handler child.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Single;
using Color = UnityEngine.Color;
using Random = System.Random;

public class Nokta : OtomatikBoyut
{
    [HideInInspector]
    public MapMarker MapMarker;

    /// <summary>
    /// Captured in Awake before any rescaling; every rescale multiplies this value rather than the
    /// current scale, so scales never compound.
    /// </summary>
    public Vector3 baslangicBoyutu;
    public GameObject aktifGorsel, secimGostergesi, pin_gorseli, hat_noktasi_gorseli, hat_noktasi_sunum, sabit_pin_gorseli, durak_gorseli;

    public const string
        Key_cvb9 = "AcO9Cd";

    [SerializeField] private MapMarkerPointEditorMoveHandler MoveHandlerTemplate = null;
    [System.NonSerialized] public MapMarkerPointEditorMoveHandler MoveHandler = null;
    public bool IsDragging = false;

    public YardimMesaji YardimMesaji;
    public MapMarkerData mapMarkerData;
    private bool isSelected;
    public Collider SphereCollider;
    float scaleMultiply = 1;
    private SpriteRenderer activeGorselrenderer;
    public PointTextHandler PointText;
    public pointImageHandler PointImage;
    public PointShapeHandler PointShape;
    /// <summary>
    /// Copies made by CreateOutline. An empty list is what lets a camera stop build them, so they
    /// are built only once until RemoveOutlines clears the list.
    /// </summary>
    private List<GameObject> outlineObjects = new List<GameObject>();

    void Awake()
    {
        baslangicBoyutu = transform.localScale;
        boyutuGuncelle();
        EventManager.OnSceneChanged += OnSceneChanged_EventHandler;
        EventManager.OnCameraMovementStop += OnCameraMovementStop_EventHandler;
        if (!Static.IsEditor)
        {
            SphereCollider.enabled = false;
        }
    }

    void OnCameraMovementStop_EventHandler()
    {
        if (mapMarkerData.HasSizeEffect && !Static.IsEditor)
        {
            if (outlineObjects.Count == 0)
            {
                StartCoroutine(CreateOutlineCorroutine());
            }
        }
    }

    IEnumerator CreateOutlineCorroutine()
    {
        // Two outlines are made 0.5 s apart, each starting its own size loop, so the second loop
        // starts half a second after the first.
        CreateOutline(mapMarkerData.ShapeSize);
        yield return new WaitForSeconds(0.5f);
        CreateOutline(mapMarkerData.ShapeSize);
    }

    public bool IsVisible()
    {
        // Renderer.isVisible is true while any camera, the Scene view included, renders the
        // sprite.
        return activeGorselrenderer.isVisible;
    }

    void CreateOutline(float shapeSize)
    {
        SpriteRenderer spriteRenderer = PointShape.PinShapeViewHandlerView.ShapeSpriteRenderer;
        // Clones the shape's sprite object under the same parent, swaps in the circle outline
        // sprite and the marker colour, and hands the clone's HaveYourOwnScale the marker
        // transform and the shape size.
        GameObject newGameObject = Instantiate(spriteRenderer.gameObject, spriteRenderer.gameObject.transform.parent);
        newGameObject.transform.localScale = spriteRenderer.gameObject.transform.localScale;
        SpriteRenderer spriteRendererNew = newGameObject.GetComponent<SpriteRenderer>();
        spriteRendererNew.sprite = RuntimeAssets.Instance.CircleOutline;
        HaveYourOwnScale haveYourOwnScale = newGameObject.GetComponent<HaveYourOwnScale>();
        haveYourOwnScale.Parent = transform;
        spriteRendererNew.color = mapMarkerData.Color;
        haveYourOwnScale.StartSizeLoop(shapeSize, spriteRendererNew);
        outlineObjects.Add(newGameObject);
    }

    public void RemoveOutlines()
    {
        foreach (var outlineObject in outlineObjects)
        {
            Destroy(outlineObject);
        }

        outlineObjects.Clear();
    }

    public Nokta Initialize(MapMarker mapMarker)
    {
        MapMarker = mapMarker;
        mapMarkerData = mapMarker.MapMarkerData;
        // Caches the renderer before SetColor below writes to it.
        EnsureActiveGorselRendererIsValid();
        if (Static.IsEditor)
        {
            SetColor(SingletonBase<EditorAyarlari>.Instance.DefaultMarkerColor);
        }
        else
        {
            SetColor(Color.black);
        }
        UpdateText();
        UpdateShape();
        UpdateImage();
        return this;
    }
    /// <summary>
    /// Set only by PresentationInitialize. It makes boyutuGuncelle skip scaling and makes a scene
    /// change destroy the marker.
    /// </summary>
    bool setByPresenter;
    public void PresentationInitialize(MapMarkerData _mapMarkerData)
    {
        setByPresenter = true;
        mapMarkerData = _mapMarkerData;
        aktifGorsel.gameObject.SetActive(false);
        secimGostergesi.gameObject.SetActive(false);

        transform.SetParent(SingletonBase<SunumHaritaModulu>.Instance.MapMarkersContainer);
        // Places the marker at its first coordinate on the container's XZ plane, using the stored
        // 2D y as z, at height 0.
        transform.localPosition = new Vector3(mapMarkerData.Coordinates[0].x, 0, mapMarkerData.Coordinates[0].y);
        UpdateText();
        UpdateShape();
        UpdateImage();
    }
    void OnSceneChanged_EventHandler()
    {
        if (setByPresenter)
        {
            Destroy(gameObject);
        }
    }



    public Vector2[] GetBounds()
    {
        // Checks the element kinds in the order text, shape, image and returns the first match's
        // bounds; a plain marker returns its raw coordinates.
        if (mapMarkerData.IsTextElement)
        {
            return PointText.GetBounds();
        }
        else
        {
            if (mapMarkerData.IsShapeElement) return PointShape.GetBounds();
            else
            {
                if (mapMarkerData.IsImageElement) return PointImage.GetBounds();
                else return mapMarkerData.Coordinates.ToArray();
            }
        }

    }

    public void UpdateText()
    {
        PointText.UpdateView(mapMarkerData);
    }

    public void UpdateShape()
    {
        PointShape.UpdateView(mapMarkerData);
    }

    public void UpdateImage()
    {
        PointImage.UpdateView(mapMarkerData);
    }

    public void Update()
    {
        // Toggles the move handler only for a single-coordinate, selected marker, with exactly one
        // marker or POI selected and the scene or presentation owned. It also requires that no
        // legacy or TextMeshPro input field has focus, so typing a W into a field does nothing
        // here.
        if (Input.GetKeyDown(KeyCode.W) && mapMarkerData.Coordinates.Count == 1)
        {
            if (Static.ActiveMapMarkerSelections.Count == 1 || Static.ActivePOISelections.Count == 1)
            {
                if (Static.ActiveMapMarkerSelections.Count == 1 && !SceneListView.ActiveScene.IsOwned)
                {
                    return;
                }
                if (Static.ActivePOISelections.Count == 1 && !Static.ActivePresent.IsOwned)
                {
                    return;
                }
                if (isSelected)
                {
                    if (FindObjectsOfType<InputField>().ToList().TrueForAll(t => !t.isFocused) &&
                        FindObjectsOfType<TMP_InputField>().ToList().TrueForAll(t => !t.isFocused))
                    {
                        if (MoveHandler != null)
                        {
                            DestroyMoveHandler();
                        }
                        else
                        {
                            CreateMoveHandler();
                        }
                    }
                }
            }
        }
    }

    public void CreateMoveHandler()
    {
        MoveHandler = Instantiate(MoveHandlerTemplate, transform);
        MoveHandler.MoveTarget = transform;
        MoveHandler.Nokta = this;
    }

    public void DestroyMoveHandler()
    {
        if (MoveHandler != null)
        {
            Destroy(MoveHandler.gameObject);
            MoveHandler = null;
        }
    }

    public float GetDefaultTextSize()
    {
        return scaleMultiply * MarkerScaleRatio;
    }

    private void OnEnable()
    {
        base.OnEnable();
        // Example: scaleMultiply 1, MarkerScaleRatio 2 and a starting scale of (1,1,1) give
        // (2,2,2). Unlike boyutuGuncelle, this line also runs for presenter markers.
        transform.localScale = (scaleMultiply * MarkerScaleRatio) * baslangicBoyutu;
        boyutuGuncelle();
    }

    public override void boyutuGuncelle()
    {
        if (setByPresenter)
        {
            return;
        }

        base.boyutuGuncelle();
        transform.localScale = (scaleMultiply * MarkerScaleRatio) * baslangicBoyutu;
    }

    public void gorselDegistir(MarkerType gostergeTipi)
    {
        if (aktifGorsel != null)
        {
            // DestroyImmediate removes the old visual at once instead of at the end of the frame,
            // so it never sits next to the new one.
            DestroyImmediate(aktifGorsel);
        }

        switch (gostergeTipi)
        {
            case MarkerType.Point:
                aktifGorsel = Instantiate(pin_gorseli, transform);
                break;
            case MarkerType.Path:
                // Path markers pick the editor or presentation visual; Polygon markers always use
                // the editor one.
                aktifGorsel = Instantiate(Static.IsEditor ? hat_noktasi_gorseli : hat_noktasi_sunum, transform);
                break;
            case MarkerType.Polygon:
                aktifGorsel = Instantiate(hat_noktasi_gorseli, transform);
                break;
            case MarkerType.POI:
                aktifGorsel = Instantiate(sabit_pin_gorseli, transform);
                break;
            case MarkerType.PathPoint:
                aktifGorsel = Instantiate(durak_gorseli, transform);
                break;

            default:
                break;
        }

        // The cached renderer belonged to the destroyed visual. Unity's overloaded null check
        // treats it as null, so the new visual's SpriteRenderer is cached here.
        EnsureActiveGorselRendererIsValid();
        boyutuGuncelle();
    }
    /// <summary>
    /// Set in OnDestroy, so SetVisibility does nothing once teardown has begun.
    /// </summary>
    bool destroyed = false;
    private void OnDestroy()
    {
        destroyed = true;
        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
        RemoveOutlines();

        PointText.Destroy();
        PointShape.Destroy();
        PointImage.Destroy();

        EventManager.OnCameraMovementStop -= OnCameraMovementStop_EventHandler;

    }

    public void SetSelected(bool selected)
    {
        isSelected = selected;
        secimGostergesi.gameObject.SetActive(selected);
        if (!selected)
        {
            DestroyMoveHandler();
        }
    }

    public void SetColor(Color color)
    {
        // The marker visual gets the colour through the Alpha extension, while the sub-views
        // receive the colour as passed in.
        activeGorselrenderer.color = color.Alpha();
        PointShape.UpdateColor(color);
        PointText.UpdateColor(color);
        PointImage.UpdateColor(color);
    }

    public Color GetColor()
    {
        return activeGorselrenderer.color;
    }

    private void EnsureActiveGorselRendererIsValid()
    {
        if (activeGorselrenderer == null)
        {
            activeGorselrenderer = aktifGorsel.GetComponent<SpriteRenderer>();
        }
    }
    public void SetVisibility(bool visible)
    {
        if (destroyed)
        {
            return;
        }
        // Only POI markers change visibility, and every change first deselects everything in the
        // editor map module. Hiding turns the collider off and sets the visual and its first child
        // to Alpha(0.2f); showing applies Alpha() with its default.
        if (MapMarker.MapMarkerData.MarkerType != MarkerType.POI)
        {
            return;
        }
        SingletonBase<EditorHaritaModulu>.Instance.DeselectAll();
        GetComponent<SphereCollider>().enabled = visible;
        SpriteRenderer gorselRenderer = aktifGorsel.GetComponent<SpriteRenderer>();
        // Expects the visual's child at index 0 to carry a SpriteRenderer.
        var pinGorseliRenderer = aktifGorsel.transform.GetChild(0).GetComponent<SpriteRenderer>();
        if (visible)
        {
            gorselRenderer.color = gorselRenderer.color.Alpha();
            pinGorseliRenderer.color = pinGorseliRenderer.color.Alpha();
        }
        else
        {
            gorselRenderer.color = gorselRenderer.color.Alpha(0.2f);
            pinGorseliRenderer.color = pinGorseliRenderer.color.Alpha(0.2f);
        }
    }

}
