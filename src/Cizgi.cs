/*
 * Draws a two-point line with one LineRenderer and mirrors its points onto a second LineRenderer
 * that serves as the selection highlight. Width is the width found at Awake times
 * MarkerScaleRatio. Colour comes from the marker data, or from the editor's default marker colour
 * when there is no data.
 */
using UnityEngine;

public class Cizgi : CizgiBase
{
    public LineRenderer lineRenderer;
    public LineRenderer lineRenderer_secimGostergesi;
    private float startWidthMultiplier;
    private void Awake()
    {
        // The original width is stored once, so repeated boyutuGuncelle calls scale from it
        // instead of compounding.
        startWidthMultiplier = lineRenderer.widthMultiplier;
        boyutuGuncelle();
    }
    public override void Fix(Vector3 offset)
    {
        for (int i = 0; i < lineRenderer.positionCount; i++)
        {
            // Each point is shifted by the same offset and written to both renderers, so the
            // highlight stays on the line.
            Vector3 real_point = lineRenderer.GetPosition(i) + offset;

            lineRenderer.SetPosition(i, real_point);
            lineRenderer_secimGostergesi.SetPosition(i, real_point);
        }
    }
    public override CizgiBase UpdateLine(Vector3 originatedStartPoint, Vector3 originatedEndPoint, MapMarkerData existingMarkerData)
    {
        Vector3 StartPoint = originatedStartPoint;
        Vector3 EndPoint = originatedEndPoint;

        lineRenderer.SetPosition(0, StartPoint);
        lineRenderer.SetPosition(1, EndPoint);

        lineRenderer_secimGostergesi.SetPosition(0, StartPoint);
        lineRenderer_secimGostergesi.SetPosition(1, EndPoint);

        rengiGuncelle(existingMarkerData != null ? existingMarkerData.Color : SingletonBase<EditorAyarlari>.Instance.DefaultMarkerColor);
        return this;
    }
    public override void boyutuGuncelle()
    {
        lineRenderer.widthMultiplier = startWidthMultiplier * MarkerScaleRatio;
        lineRenderer_secimGostergesi.widthMultiplier = (startWidthMultiplier * MarkerScaleRatio);
    }
    public override void rengiGuncelle(Color renk)
    {
        // Only the main renderer's material is tinted, and Alpha(1) is applied to the given
        // colour. The selection renderer keeps its own look.
        lineRenderer.material.color = renk.Alpha(1);
    }
    public override void sec_birak(bool deger) { lineRenderer_secimGostergesi.gameObject.SetActive(deger); }
}
