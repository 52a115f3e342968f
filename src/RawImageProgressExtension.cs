/*
 * Loads a file's texture or preview into a RawImage asynchronously and shows a spinning, half-size
 * loading icon until the data arrives. Each method returns false at once for an invalid file and
 * true once loading has started, so true does not mean the texture loaded. An existing
 * AspectRatioFitter is reused or a new one is added, so the icon and later the result keep their
 * proportions. When loading finishes, the image scales back to its original size over half a
 * second.
 */
using System;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static DG.Tweening.DOTweenModuleUI;

public static class RawImageProgressExtension
{
    public static bool AsyncLoadAt(this XFile xFile, RawImage image, bool preserveAspect = false, [CanBeNull] Action<bool, Texture> onResult = null)
    {
        if (!xFile.IsValid())
        {
            return false;
        }

        // Captured before the image is halved, so the tween can return to it.
        Vector3   originalScale = image.transform.localScale;
        TurnAround TurnIndicator = image.gameObject.AddComponent<TurnAround>();
        TurnIndicator.z               = true;
        TurnIndicator.Speed           = 5;
        TurnIndicator.Scale           = false;
        image.transform.localScale = Vector3.one / 2;
        image.color                = image.color.Alpha(0.5f);
        image.texture              = RuntimeAssets.Instance.LoadingIcon.texture;

        // Records whether the fitter existed before this call.
        bool               hasAspectMode = true;
        AspectRatioFitter ratioFitter    = image.gameObject.GetComponent<AspectRatioFitter>();

        if (ratioFitter == null)
        {
            ratioFitter            = image.gameObject.AddComponent<AspectRatioFitter>();
            ratioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            hasAspectMode          = false;
        }

        // Until the result arrives, the fitter uses the loading icon's ratio. Without
        // preserveAspect, that ratio stays in place afterward.
        ratioFitter.aspectRatio = RuntimeAssets.Instance.LoadingIcon.texture.GetAspectRatio();
        
        xFile.GetData<Texture2D>((hasTexture, texture) => {

            // The image may be destroyed before the callback, and then only onResult runs. On
            // failure the loading look is left as it is, and onResult reports false.
            if (hasTexture && image != null) {
                image.texture               = texture;
                if (!hasAspectMode)
                {
                    ratioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
                }
                if (preserveAspect) {
                    ratioFitter.aspectRatio = texture.GetAspectRatio();
                }

                UnityEngine.Object.Destroy(TurnIndicator);
                // Clears the rotation the spinner left behind.
                image.transform.localEulerAngles = Vector3.zero; 
                image.color                        = image.color.Alpha(1);
                image.transform.DOScale(originalScale, .5f).SetEase(Ease.OutFlash);
            }

            onResult?.Invoke(hasTexture, texture);
        }, false);

        return true;
    }
    
    public static bool AsyncLoadPreviewAt(this XFile xFile, RawImage image, MediaType mediaType, bool preserveAspect = false, [CanBeNull] Action<bool, Texture> onResult = null)
    {
        // An invalid file shows the empty texture for the media type instead of the loading icon.
        if (!xFile.IsValid())
        {
            image.texture = RuntimeAssets.Instance.GetEmptyTextureForType(mediaType);
            return false;
        }

        Vector3   originalScale = image.transform.localScale;
        TurnAround TurnIndicator = image.gameObject.AddComponent<TurnAround>();
        TurnIndicator.z               = true;
        TurnIndicator.Speed           = 5;
        TurnIndicator.Scale           = false;
        
        image.transform.localScale = Vector3.one / 2;
        image.texture              = RuntimeAssets.Instance.LoadingIcon.texture;

        AspectRatioFitter ratioFitter = image.gameObject.GetComponent<AspectRatioFitter>();

        if (ratioFitter == null)
        {
            ratioFitter            = image.gameObject.AddComponent<AspectRatioFitter>();
            ratioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
        }

        ratioFitter.aspectRatio = RuntimeAssets.Instance.LoadingIcon.texture.GetAspectRatio();
        
        xFile.GetPreview<Texture2D>((hasTexture, texture) => {
            // Unlike in AsyncLoadAt, a destroyed image here also skips onResult.
            if (image == null) {
                return;
            }

            if (hasTexture)
            {
                image.texture = texture;
            }
            else
            {
                // A failed load still ends the loading look and shows the empty texture for the
                // media type. With preserveAspect, the ratio then follows that empty texture.
                image.texture = RuntimeAssets.Instance.GetEmptyTextureForType(mediaType);
            }

            if(preserveAspect)
            {
                ratioFitter.aspectRatio     = image.texture.GetAspectRatio();
            }

            UnityEngine.Object.Destroy(TurnIndicator);
            image.transform.localEulerAngles = Vector3.zero; 
            image.transform.DOScale(originalScale, .5f).SetEase(Ease.OutFlash);
            // onResult receives the texture returned by GetPreview, not the fallback texture that
            // is shown.
            onResult?.Invoke(hasTexture, texture);
        });

        return true;
    }
}
