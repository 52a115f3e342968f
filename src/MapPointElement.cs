/*
 * Displays one map point as a titled label, a numbered badge, an icon image or a coloured 3D pin,
 * chosen in SetContext from the point's title, icon and element flags. SetContext must run first,
 * because it stores the data and activates the parts that OnEnable, Start and OnUpdate later
 * animate or scale. Numeric titles set IsNumber, which OnEnable fades in. Points with neither
 * title nor icon get a pin that Start grows in and OnUpdate keeps scaled.
 */
using System;
using System.Globalization;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public class MapPointElement : MapElement
{
    public Image BackgroundImage;
    private bool hasTitle = true;
    /// <summary>
    /// -1 marks a title that is not a number; any other value is shown as the badge number.
    /// </summary>
    public float IsNumber = -1;

    private bool canUpdate;
    public Transform FloatContainer;
    public Image FloatContainerImage;
    public TMPro.TMP_Text FloatText;
    public RectTransform ImageContainer;
    public bool IsStar;
    private MapElementData mapPoint;
    public RawImage MarkerImage;
    public TextMeshProMovable MovableText;
    public Image NumberBackground;
    public Transform NumberContainer;
    public Image NumberShadowBackground;
    public TMPro.TMP_Text NumberText;
    public Image OutlineImage;
    public MeshRenderer PinMeshRenderer;
    public GameObject PinShadowRenderer;
    public GameObject PinTemplate;
    public GameObject StarBackground;

    private void OnEnable()
    {
        // The badge colours come from mapPoint, which SetContext stores along with IsNumber.
        if (IsNumber != -1)
        {
            NumberText.text = IsNumber.ToString();
            NumberText.color = Color.clear;
            NumberText.DOColor(Color.white, 1f);

            NumberBackground.DOColor(mapPoint.Color.Alpha(1), 0.5f);
            NumberShadowBackground.DOColor(mapPoint.Color.Alpha(1), 0.5f);

            ImageContainer.anchoredPosition = new Vector2(ImageContainer.anchoredPosition.x, -244);
        }
    }

    private void Start()
    {
        if (PinTemplate.gameObject.activeInHierarchy)
        {
            // For example, a MarkerScaleRatio of 0.2 gives a final scale of 2 on each axis.
            var scale = OtomatikBoyut.MarkerScaleRatio * 10 * Vector3.one;
            PinTemplate.transform.localScale = Vector3.zero;
            PinTemplate.transform.SetParent(Target);
            var tweener = PinTemplate.transform.DOScale(scale, 0.5f).SetEase(Ease.OutBack);
            // This is reset after reparenting so the pin sits at the origin of Target. canUpdate
            // stays false until the tween ends, so OnUpdate does not override the growing scale.
            PinTemplate.transform.localPosition = Vector3.zero;
            tweener.OnComplete(() => { canUpdate = true; });
        }

        EventManager.OnCameraCloseToMarkers += OnCameraMovementStop;
    }

    private void OnCameraMovementStop()
    {
        // This only turns the star background on; nothing here hides it again.
        if (IsStar)
            StarBackground.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        EventManager.OnCameraCloseToMarkers -= OnCameraMovementStop;
    }

    public override void SetContext(MapElementData mapPointData)
    {
        mapPoint = mapPointData;

        //sayi mi?
        if (float.TryParse(mapPointData.Title.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture,
                out float number))
            if (!mapPointData.MapMarkerData.IsTextElement)
            {
                // This is set when the title parses as a float after commas become dots, using the
                // invariant culture, so "3,5" and "3.5" both give 3.5. Text elements never take
                // this path.
                IsNumber = number;
                BackgroundImage.gameObject.SetActive(false);
                OutlineImage.gameObject.SetActive(false);
            }
        
        // icon il bas olduguda
        if (string.IsNullOrEmpty(mapPointData.Title) && !mapPointData.MapMarkerData.Icon.IsValid())
        {
            OutlineImage.gameObject.SetActive(false);
            MovableText.gameObject.SetActive(false);
            BackgroundImage.gameObject.SetActive(false);
            // hasTitle false makes OnUpdate scale the pin instead of calling the base update.
            hasTitle = false;
            if (!mapPointData.MapMarkerData.IsShapeElement && !mapPointData.MapMarkerData.IsImageElement)
            {
                // Start plays the grow-in tween only if this activation happens before Start runs.
                PinTemplate.gameObject.SetActive(true);
                PinTemplate.transform.position = Target.position;

                var markerMaterials = PinMeshRenderer.materials;
                markerMaterials[0].SetColor(BaseColorProp, mapPointData.Color);
                // The second material gets each channel darkened by 0.3 and clamped at 0, so (0.8,
                // 0.2, 0.5) becomes (0.5, 0, 0.2) with alpha 1.
                var color = new Color(Math.Max(0, mapPointData.Color.r - 0.3f), Math.Max(0, mapPointData.Color.g - 0.3f),
                    Math.Max(0, mapPointData.Color.b - 0.3f), 1);
                markerMaterials[1].SetColor(BaseColorProp, color);

                // Zero scale keeps the pin invisible until Start's tween or OnUpdate sizes it.
                PinTemplate.transform.localScale = Vector3.zero;
                if (!Static.IsMobile) PinShadowRenderer.SetActive(true);
            }

            return;
        }

        // icon a sahipse
        if (mapPointData.MapMarkerData.Icon.IsValid() && !mapPointData.MapMarkerData.IsImageElement)
        {
            MarkerImage.gameObject.SetActive(true);
            // The texture, click handler and shape offset are applied only inside this callback;
            // when no preview comes back the image is hidden.
            mapPointData.MapMarkerData.Icon.GetPreview<Texture2D>((hasIcon, iconTexture) =>
            {
                if (hasIcon && iconTexture != null)
                {
                    MarkerImage.texture = iconTexture;
                    MarkerImage.GetComponent<AspectRatioFitter>().aspectRatio =
                        (float)iconTexture.width / iconTexture.height;
                    var button = MarkerImage.gameObject.GetComponent<Button>();
                    // Clearing first keeps a repeated SetContext call from stacking another click
                    // handler.
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        PresenterImageViewer.Instance.ShowImage(mapPointData.MapMarkerData.Icon);
                    });
                    if (mapPointData.MapMarkerData.IsShapeElement && !string.IsNullOrEmpty(mapPointData.Title))
                    {
                        ImageContainer.anchoredPosition =
                            new Vector2(ImageContainer.anchoredPosition.x, -4000);
                    }
                }
                else
                    MarkerImage.gameObject.SetActive(false);
            });

            if (string.IsNullOrEmpty(mapPointData.Title))
            {
                // With no title, the icon moves down and the background and outline become partial
                // radial fills of 0.45 and 0.4.
                ImageContainer.anchoredPosition = new Vector2(ImageContainer.anchoredPosition.x, -1435);
                BackgroundImage.type = Image.Type.Filled;
                BackgroundImage.fillMethod = Image.FillMethod.Radial360;
                BackgroundImage.fillAmount = 0.45f;
                OutlineImage.type = Image.Type.Filled;
                OutlineImage.fillMethod = Image.FillMethod.Radial360;
                OutlineImage.fillAmount = 0.4f;
            }
        }

        MovableText.SetText(mapPointData.Title.ToUpperLocal());
        MovableText.Text.color = Color.white;
        BackgroundImage.color = mapPointData.Color;

        // Text and image elements keep only the title text, so they also skip the number split
        // below.
        if (mapPointData.MapMarkerData.IsTextElement || mapPointData.MapMarkerData.IsImageElement)
        {
            BackgroundImage.gameObject.SetActive(false);
            OutlineImage.gameObject.SetActive(false);
            return;
        }


        var splitted = mapPointData.Title.Split(' ');
        // Exactly two words with a leading float, such as "4.5 Hotel", put "4.5" in the float
        // container and "Hotel" in the label, which replaces the uppercased title. "4.5 Grand
        // Hotel" has three parts and stays whole. This parse uses the current culture, unlike the
        // one above.
        if (splitted.Length == 2 && float.TryParse(splitted[0], out var test))
        {
            MovableText.SetText(splitted[1]);
            FloatContainer.gameObject.SetActive(true);
            FloatText.text = splitted[0];
            FloatText.color = mapPointData.Color.Alpha(1);
            FloatContainerImage.color = Color.white;
        }
    }

    public override void OnUpdate()
    {
        if (hasTitle)
        {
            base.OnUpdate();
            return;
        }

        // After the tween, the scale is reapplied on each update so the pin follows changes to
        // MarkerScaleRatio.
        if (canUpdate)
            PinTemplate.transform.localScale = OtomatikBoyut.MarkerScaleRatio * 10 * Vector3.one;
    }

    /// <summary>
    /// The shader property ID is cached so SetColor avoids a name lookup on each call.
    /// </summary>
    private static readonly int BaseColorProp = Shader.PropertyToID("_BaseColor");
}
