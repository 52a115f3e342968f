/*
 * Frames a set of world positions on screen. SetContext stores the positions, fades the image
 * colour in and sets or hides the title. Each OnUpdate projects the positions through the
 * presentation camera and stretches the overlay rect over their screen-space bounds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OverlayMapElement : MapElement
{
    Vector3[] Positions;
    Vector3[] screenCords;

    public Image Image;
    public RectTransform OverlayRect;
    public TextMeshProUGUI Text;

    public override void SetContext(MapElementData mapPointData)
    {
        Positions = mapPointData.Positions;
        MapMarkerData = mapPointData.MapMarkerData;

       

        var color = mapPointData.Color;
        // Starts fully transparent so DOColor fades to the data colour over half a second.
        Image.color = new Color(color.r, color.g, color.b, 0.0f);
        Image.DOColor(mapPointData.Color,0.5f);
        // Allocated once per context, so OnUpdate reuses the array every frame.
        screenCords = new Vector3[Positions.Length];

        string title = mapPointData.Title;

        if (string.IsNullOrEmpty(title))
        {
            Text.transform.parent.gameObject.SetActive(false);
            Image.enabled = false;
        }
        else
        {
            Text.text = title.ToUpperLocal();
            Text.color = mapPointData.Color;
        }
        
        
    }

    public override void OnUpdate()
    {
        // Nothing is done until SetContext has supplied positions.
        if (Positions == null)
        {
            return;
        }

        for (int i = 0; i < Positions.Length; i++)
        {
                screenCords[i] = SingletonBase<PresentCamera>.Instance.Camera.WorldToScreenPoint(Positions[i]);
        }

        var bounds = GeometryUtility.CalculateBounds(screenCords, Matrix4x4.identity);
        // Pixel bounds become the rect offsets: points at (100,50) and (300,200) give offsetMin
        // (100,50) and offsetMax (300,200).
        OverlayRect.offsetMax = bounds.max; 
        OverlayRect.offsetMin = bounds.min;
    }
}
