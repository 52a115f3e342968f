/*
 * Map element that shows only a title and a background colour taken from its data, and keeps the
 * base class's following of its target on screen.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class MapFavoriteElement : MapElement
{
    public Image BackgroundImage;
    public TextMeshProUGUI Text;

    public override void SetContext(MapElementData mapPointData)
    {
        Text.SetText(mapPointData.Title);
        BackgroundImage.color = mapPointData.Color;
    }
}
