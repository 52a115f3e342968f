/*
 * Legend entry that shows its data's title in upper case and its colour passed through Alpha(1),
 * then moves itself under a fixed parent and activates. OnUpdate is empty, so unlike other map
 * elements it does not follow a world target.
 */
using DataServer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapLejantElement : MapElement
{
    [SerializeField] private Transform Parent;
    public Image Image;

    public TextMeshProUGUI Text;

    public override void SetContext(MapElementData mapPointData)
    {
        MapMarkerData = mapPointData.MapMarkerData;
        Text.text = mapPointData.Title.ToUpperLocal();
        Image.color = mapPointData.Color.Alpha(1);
        transform.SetParent(Parent);
        gameObject.SetActive(true);
    }

    public override void OnUpdate()
    {
    }
}
