/*
 * Lets the user drag a map marker point in the editor by a handle. Hovering shows the move cursor
 * and sets EditorHaritaModulu.BlockSelection. A left press while hovering starts a drag that moves
 * MoveTarget on the ground plane under the mouse and keeps the text, shape or image element of
 * Nokta in step. Releasing the button, or clicking the handle, runs OnPointerUp, which writes the
 * new x and z into the marker's first coordinate. It then saves the presentation when the marker
 * matches a POI, or the active scene otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Altevel;

public class MapMarkerPointEditorMoveHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    bool entered;
    bool drag;

    public Transform MoveTarget;
    /// <summary>
    /// Shared by every handler and taken from the editor camera on the first Start.
    /// </summary>
    private static Camera cam;
    [SerializeField] Canvas Canvas;
    private Transform targetTransform;
    /// <summary>
    /// Offset between the cursor's world point and the target at drag start, so the target keeps
    /// its grab point instead of jumping under the cursor.
    /// </summary>
    private Vector3 distance;
    public Nokta Nokta;

    void Start()
    {
        if (cam == null) cam = EditorCamera.Instance.Camera;
        Canvas.worldCamera = cam;
    }
    public void OnDisable()
    {
        EditorHaritaModulu.BlockSelection = false;
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
    public void OnDestroy()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Cursor.SetCursor(RuntimeAssets.Instance.MoveCursor, Vector2.zero, CursorMode.Auto);
        EditorHaritaModulu.BlockSelection = true;
        entered = true;
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        EditorHaritaModulu.BlockSelection = false;
        entered = false;
    }

    void Update()
    {
        if (drag)
        {
      
            // The mouse is projected at the target's own screen depth and the grab offset is
            // removed. Only x and z follow the mouse; y comes from this handler's transform.
            Vector3 z = cam.WorldToScreenPoint(this.targetTransform.position);
            Vector3 v = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, z.z));
            Vector3 pos = new Vector3(v.x - this.distance.x, this.transform.position.y, v.z - this.distance.z);
            targetTransform.position = pos;

         

            if (Nokta.mapMarkerData.IsTextElement)
            {

                // Elements get the new position in the map origin's local space.
                Nokta.PointText.UpdatePosition(MapStreamer.Instance.Origin.InverseTransformPoint(pos));
            }
            else if (Nokta.mapMarkerData.IsShapeElement)
            {

                Nokta.PointShape.UpdatePosition(MapStreamer.Instance.Origin.InverseTransformPoint(pos));
            }
            else if (Nokta.mapMarkerData.IsImageElement)
            {

                Nokta.PointImage.UpdatePosition(MapStreamer.Instance.Origin.InverseTransformPoint(pos));
            }

        }

        if (Input.GetMouseButtonDown(0) && this.entered)
        {
            this.targetTransform = this.MoveTarget.transform;

            this.distance = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, cam.WorldToScreenPoint(this.targetTransform.position).z)) - this.targetTransform.position;
            // Camera dragging is off for the length of the drag and is turned back on in
            // OnPointerUp.
            EditorCamera.CameraDraggable = false;
            drag = true;
            Nokta.IsDragging = true;
        }
        if (Input.GetMouseButtonUp(0) && this.drag)
        {
            this.OnPointerUp();
        }

        // A press outside the handle clears the drag flag without saving.
        if (Input.GetMouseButtonDown(0) && !entered)
        {

            drag = false;
        }

       
    }

    public void OnPointerUp()
    {
      
        Nokta.IsDragging = false;
        this.distance = Vector3.zero;
        EditorCamera.CameraDraggable = true;
        this.drag = false;
        Nokta.secimGostergesi.gameObject.SetActive(true);
        Nokta.aktifGorsel.gameObject.SetActive(true);

        // The target's local x and z become the marker's first coordinate.
        var position = targetTransform.localPosition;
        var selectedMarker = Nokta.MapMarker.MapMarkerData;
        // With exactly one POI selection, a POI at the marker's old coordinate is moved too and
        // the whole presentation is saved. Otherwise only the marker changes and the scene is
        // saved.
        if (Static.ActivePOISelections.Count == 1)
        {
            var foundIndex = Static.ActivePresent.POIs.FindIndex(t => t.Coordinate == selectedMarker.Coordinates[0]);
            if (foundIndex != -1)
            {
                Static.ActivePresent.POIs[foundIndex].Coordinate = new Vector2(position.x, position.z);
                selectedMarker.Coordinates[0] = new Vector2(position.x, position.z);
                Static.ActivePresent.Save(true);
                return;
            }
            selectedMarker.Coordinates[0] = new Vector2(position.x, position.z);
            SceneListView.ActiveScene.Save();
        }
        else
        {
            selectedMarker.Coordinates[0] = new Vector2(position.x, position.z);
            SceneListView.ActiveScene.Save();
            return;
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnPointerUp();
    }
}
