/*
 * Preview thumbnail for a media box. It keeps the box data and shows selection by tinting and
 * scaling its image.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MediaPreviewViewBase : MediaElement
{
    public Image Image;
    [System.NonSerialized]
    public MediaBoxData Data;
    public override void SetContext(MediaBoxData data)
    {
        Data = data;
    }

    public void RefreshColor(bool selected)
    {
        // Selected tints opaque blue at 1.5x scale; unselected tints white at 70% alpha back to
        // 1x, each tweened over 0.3 seconds.
        if (selected)
        {
            Image.color = new Color(0, 0.3f, 1);
            Image.transform.DOScale(1.5f, 0.3f).SetEase(Ease.InBounce);
        }
        else
        {
            Image.color = new Color(1, 1, 1, 0.7f);
            Image.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBounce);
        }
    }

    public override void Dispose()
    {
    }
}
