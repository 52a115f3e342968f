/*
 * Persistent singleton full-screen viewer for one image or video file. ShowImage and Play activate
 * their canvas and set playing; canClose turns true only at the end of that frame. LateUpdate then
 * closes the viewer on Escape, or on a left click while the image canvas is shown. Stop hides both
 * canvases, stops the video view and resets both flags, and also runs when a video reaches its
 * end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Video;
using JetBrains.Annotations;
using Single;
using UnityEngine;
using UnityEngine.UI;

public class PresenterImageViewer : SingletonBase<PresenterImageViewer>
{
    public Canvas Canvas;
    public Canvas ImageCanvas;
    public VideoView View;
    private bool playing;
    public RawImage rawImage;
    /// <summary>
    /// Stays false until the end of the frame in which viewing started, so LateUpdate ignores input
    /// from that frame.
    /// </summary>
    private bool canClose;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    private IEnumerator SetCanClose(bool close)
    {
        yield return new WaitForEndOfFrame();
        canClose = close;
    }

    public void ShowImage(XFile xFile)
    {
        canClose = false;
        playing = true;
        // A transparent placeholder shows until the texture callback fires.
        rawImage.texture = RuntimeAssets.Instance.Transparent1X1.texture;
        ImageCanvas.gameObject.SetActive(true);
        xFile.GetData<Texture2D>((hasTexture, texture) =>
        {
            if (hasTexture)
            {
                rawImage.texture = texture;
                // Example: a 1920 by 1080 texture gives a ratio of about 1.78, so the image keeps
                // its proportions.
                var texRatio = (float) texture.width / texture.height;
                rawImage.GetComponent<AspectRatioFitter>().aspectRatio = texRatio;
            }
            else
            {
                Debug.LogError("The image you wan't to show does not have any texture data");
            }
        });
        StartCoroutine(SetCanClose(true));
    }

    public void Play(XFile mediaData)
    {
        canClose = false;
        Canvas.gameObject.SetActive(true);
        // The video view is given a one-item MediaBoxData wrapping the file.
        MediaBoxData mediaBoxData = new MediaBoxData();
        mediaBoxData.MediaDatas = new List<XFile>();
        mediaBoxData.MediaDatas.Add(mediaData);
        View.PlayWhenReady = true;
        View.SetContext(mediaBoxData);
        // When the video reaches its end, LoopPointReached closes the viewer.
        View.Player.loopPointReached += LoopPointReached;
        playing = true;
        StartCoroutine(SetCanClose(true));
    }

    private void LateUpdate()
    {
        if (!canClose)
        {
            return;
        }
        if (playing)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Stop();
            }

            // A click closes only the image view; a video closes on Escape or when it ends.
            if (ImageCanvas.gameObject.activeInHierarchy)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    Stop();
                }
            }
        }
    }

    public void Stop()
    {
        Canvas.gameObject.SetActive(false);
        ImageCanvas.gameObject.SetActive(false);
        playing = false;
        View.Stop();
        canClose = false;
    }

    private void LoopPointReached(VideoPlayer source)
    {
        Stop();
    }
}
