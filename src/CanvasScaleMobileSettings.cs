/*
 * On mobile, sets the canvas scaler's reference resolution to 1920 by 1080 at Awake; other
 * platforms keep the serialized value.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScaleMobileSettings : MonoBehaviour
{
    [SerializeField] private CanvasScaler canvasScaler;
    private void Awake()
    {
        if (Static.IsMobile)
        {
            canvasScaler.referenceResolution = new Vector2(1920, 1080);
        }
    }
}
