/*
 * Map element for points along a path. It shows an uppercased title, colours its inside and
 * outline images, and, when the data has a valid media icon, loads a preview that becomes a button
 * opening the image viewer. An element without a title gets a compact layout. On paths with many
 * points only some of the created elements stay active.
 */
using DataServer;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class MapLineElement : MapElement
{
    public RawImage Icon;
    public Image InsideImage;
    public Image OutlineImage;
    public Sprite OutsideNamelessSprite;
    public TextMeshProMovable Text;
    public GameObject TextPanel;
    private static int PivotOrder;

    public override void SetContext(MapElementData mapPointData)
    {
        // PivotOrder is static, so it counts SetContext calls across all instances.
        PivotOrder++;

        // With 25 path points, only calls whose counter is a multiple of 5 stay active. Above 30
        // points both checks apply, so only multiples of 20 stay active. Hidden elements still get
        // their content set below.
        if (SceneListView.ActiveScene.MapData.MapMarkers[0].PathPoints.Count > 20 && PivotOrder % 5 != 0)
        {
            gameObject.SetActive(false);
        }

        if (SceneListView.ActiveScene.MapData.MapMarkers[0].PathPoints.Count > 30 && PivotOrder % 4 != 0)
        {
            gameObject.SetActive(false);
        }

        Text.SetText(mapPointData.Title.ToUpperLocal());
        OutlineImage.color = mapPointData.Color;
        InsideImage.color = mapPointData.Color;

        if (mapPointData.MediaIcon.IsValid())
        {
            mapPointData.MediaIcon.GetPreview<Texture2D>((hasTexture, iconTexture) =>
             {
                 if (hasTexture && iconTexture != null)
                 {
                     // The preview arrives asynchronously, and the Unity null check skips it if
                     // this element has been destroyed meanwhile.
                     if (this != null)
                     {
                         Icon.gameObject.SetActive(true);
                         // The aspect ratio is taken from the texture, so a 200x100 preview gives
                         // 2.
                         Icon.GetComponent<AspectRatioFitter>().aspectRatio = (float)iconTexture.width / iconTexture.height;
                         Icon.texture = iconTexture;
                         // Listeners are cleared first, so loading the preview again does not
                         // stack several viewer openings on one click.
                         Icon.GetComponent<Button>().onClick.RemoveAllListeners();
                         Icon.GetComponent<Button>().onClick.AddListener(() =>
                         {
                             PresenterImageViewer.Instance.ShowImage(mapPointData.MediaIcon);
                         });
                     }
                 }
             });

            // With an icon but no title, the icon holder moves 5 right and 56 down, the inside
            // image fills its left 55% and the outline fills nothing.
            if (string.IsNullOrEmpty(mapPointData.Title))
            {
                RectTransform parent = (RectTransform)Icon.rectTransform.parent;
                parent.localPosition = new Vector2(parent.localPosition.x + 5, parent.localPosition.y - 56);
                InsideImage.type = Image.Type.Filled;
                InsideImage.fillMethod = Image.FillMethod.Horizontal;
                InsideImage.fillAmount = 0.55f;
                OutlineImage.type = Image.Type.Filled;
                OutlineImage.fillMethod = Image.FillMethod.Horizontal;
                OutlineImage.fillAmount = 0f;
            }
        }
        else if (string.IsNullOrEmpty(mapPointData.Title))
        {
            // With neither icon nor title, the outline switches to the nameless sprite, the inside
            // image and text panel are hidden, and the element tweens to a scale of 0.4 over one
            // second.
            OutlineImage.sprite = OutsideNamelessSprite;
            InsideImage.gameObject.SetActive(false);
            transform.DOScale(0.4f, 1);
            TextPanel.gameObject.SetActive(false);
        }
    }
}
