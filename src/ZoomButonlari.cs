/*
 * Forwards zoom requests from the UI buttons and from the IZoomController interface to the
 * EditorCamera singleton, so both paths zoom the same camera.
 */
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

public class ZoomButonlari : MonoBehaviour , IZoomController
{
    public void tiklandi_yakinlas()
    {
        SingletonBase<EditorCamera>.Instance.ZoomIn();
    }

    public void tiklandi_uzaklas()
    {
        SingletonBase<EditorCamera>.Instance.ZoomOut();
    }

    public void ZoomIn()
    {
        tiklandi_yakinlas();
    }

    public void ZoomOut()
    {
        tiklandi_uzaklas();
    }
}
