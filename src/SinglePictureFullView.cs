/*
 * Shows one picture with an optional caption. SetData requests a preview and the full texture; the
 * preview is shown when it arrives, unless the full texture has already landed. The aspect ratio
 * is taken from the first texture shown and then kept. Dispose and OnDestroy set a flag that makes
 * later load callbacks return without touching the view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SinglePictureFullView : MediaElement
{
    public TextMeshProUGUI TitleText;
    public RawImage RawImage;
    public Transform TextContent;
    public RectTransform RawImageContent;
    public AspectRatioFitter aspectRatioFitter;
    public Image OutlineImage;
    public Image ContentImage;
    public VerticalLayoutGroup verticalLayoutGroup;

    bool destroyed = false;

    XFile mediaData;
    /// <summary>
    /// Set by the first texture shown, so a later texture with different proportions does not
    /// change the ratio.
    /// </summary>
    bool aspectRatioSet;

    public override void SetContext(MediaBoxData data)
    {
        SetData(data.MediaDatas[0]);
    }

    /// <summary>
    /// Set when the full texture loads, so a preview arriving afterwards is ignored.
    /// </summary>
    bool previewCancel = false;

    public void SetData(XFile data)
    {
        mediaData = data;

        if (string.IsNullOrEmpty(data.Description))
        {
            TextContent.gameObject.SetActive(false);
        }
        else
        {
            TitleText.text = data.Description.ToUpperLocal();
        }

        data.GetPreview<Texture2D>((hasTexture, texture) => OnPreviewLoaded(texture));

        data.GetData<Texture2D>((hasTexture, texture) =>
        {
            // Failed full loads are ignored, leaving the preview, if any, on screen.
            if (hasTexture)
                OnLoaded(texture);
        },false);

        if(!UserSettings.ShowOutlineOnImages)
        {
            HideOutline();
        }
    }

    void OnPreviewLoaded(Texture2D texture)
    {
        if (destroyed || texture == null || previewCancel)
        {
            return;
        }

        RawImage.color = Color.white;
        RawImage.texture = texture;
        SetAspectRatio(texture);
    }

    void OnLoaded(Texture2D texture)
    {
        if (destroyed || texture == null)
        {
            return;
        }

        previewCancel = true;

        // Stores the loaded texture back on the file data.
        mediaData.DataTexture = texture;

        RawImage.texture = texture;
        RawImage.color = Color.white;
        // Only the full image turns the outline and content backgrounds black; the preview path
        // leaves them unchanged.
        OutlineImage.color = Color.black;
        ContentImage.color = Color.black;
        SetAspectRatio(texture);
    }

    void SetAspectRatio(Texture2D texture)
    {
        if (!aspectRatioSet)
        {
            // A 1920x1080 texture gives about 1.78.
            aspectRatioFitter.aspectRatio = (float)texture.width / texture.height;
            aspectRatioSet = true;
        }
    }

    public override void Dispose()
    {
        destroyed = true;
    }

    public void OnDestroy()
    {
        Dispose();
    }

    /// <summary>
    /// Resets the image scale, removes layout padding and hides the outline image.
    /// </summary>
    void HideOutline()
    {
        RawImage.transform.localScale = Vector3.one;
        verticalLayoutGroup.padding = new RectOffset(0, 0, 0, 0);
        OutlineImage.enabled = false;
    }
}
