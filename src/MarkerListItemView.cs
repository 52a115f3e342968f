/*
 * A list row for one map marker that shows its name, colour and icon and, when clicked, moves the
 * editor camera to the current selection.
 */
using Single;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MarkerListItemView : MonoBehaviour
{
    [SerializeField] private TMP_Text NameLabel;
    [SerializeField] private Image Icon;
    [SerializeField] private GameObject SelectionIndicatorImage;
    [System.NonSerialized] public MapMarkerData MapMarkerData;

    public void Initialize(MapMarkerData mapMarkerData)
    {
        MapMarkerData = mapMarkerData;
        UpdateView();
    }

    public void SetSelection(bool selection)
    {
        SelectionIndicatorImage.SetActive(selection);
    }

    public void UpdateView()
    {
        var markerName = MapMarkerData.Name;
        if (string.IsNullOrEmpty(markerName))
            markerName = STR.Unnamed + " " + STR.MarMarkerTypeName[MapMarkerData.MarkerType];
        NameLabel.text = markerName;
        Icon.color = MapMarkerData.Color.Alpha(1);
        Icon.sprite = SingletonBase<RuntimeAssets>.Instance.GetIconForMarker(MapMarkerData);
    }

    public void OnClick()
    {
        MapMarkerData.tiklandi();
        // The camera targets Static.ActiveMapMarkerSelections, not this row's marker. With one
        // text, shape or image element it frames the bounds of that marker's first point;
        // otherwise it moves to all selected markers. With no selection it does not move.
        if (Static.ActiveMapMarkerSelections.Count > 0)
            if (Static.ActiveMapMarkerSelections.Count == 1)
            {
                var markerData = Static.ActiveMapMarkerSelections[0];

                if (markerData.IsTextElement || markerData.IsShapeElement || markerData.IsImageElement)
                {
                    EditorCamera.Instance.MoveToBoundPosition(Static.ActiveMapMarkerSelections[0].MapMarker.Points[0]
                        .GetBounds());
                }
                else
                {
                    EditorCamera.Instance.MoveToMapMarkers(Static.ActiveMapMarkerSelections);
                }
            }
            else
            {
                EditorCamera.Instance.MoveToMapMarkers(Static.ActiveMapMarkerSelections);
            }
    }
}
