using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using UnityEngine;
using Altevel.MetropolisConnect.Popup;

/// <summary>
/// Captures the screen once per auto-play step and, after the last scene, writes the captures as
/// the pages of one PDF under the data folder.
/// </summary>
public class SimplePDF : MonoBehaviour
{
    private readonly List<byte[]> pages = new List<byte[]>();

    /// <summary>
    /// The capture waits Static.ScreenShotTime seconds, so the scene is taken just before it
    /// changes.
    /// </summary>
    public IEnumerator ScreenShotStart(bool isLastScene)
    {
        if (Static.ScreenShotTime > 0)
        {
            yield return new WaitForSeconds(Static.ScreenShotTime);
        }
        yield return new WaitForEndOfFrame();

        Texture2D screen = ScreenCapture.CaptureScreenshotAsTexture();
        pages.Add(screen.EncodeToJPG(90));
        Destroy(screen);

        if (isLastScene)
        {
            string path = WritePdf();
            Static.IsUsePdfSave = false;
            Popup.Pop(path, Popup.SuccessColor, 5f);
        }
    }

    private string WritePdf()
    {
        string folder = FileManager.CombinePaths(Application.persistentDataPath, "PDF");
        Directory.CreateDirectory(folder);
        string name = Static.ActivePresent != null ? Static.ActivePresent.Name : "Presentation";
        foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
        string path = Path.Combine(folder, name + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".pdf");

        using (var document = new PdfDocument())
        {
            // Each page is the size of its capture, one point a pixel.
            foreach (byte[] jpg in pages)
            {
                PdfPage page = document.AddPage();
                using (var stream = new MemoryStream(jpg))
                using (XImage image = XImage.FromStream(stream))
                {
                    page.Width = XUnit.FromPoint(image.PixelWidth);
                    page.Height = XUnit.FromPoint(image.PixelHeight);
                    using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    {
                        graphics.DrawImage(image, 0, 0, image.PixelWidth, image.PixelHeight);
                    }
                }
            }
            document.Save(path);
        }

        pages.Clear();
        Debug.Log("PDF saved: " + path);
        return path;
    }
}
