/*
 * Turns on the camera's post-processing layer and volume at Awake when graphics settings allow it.
 * Mobile is skipped unless ForceRun is set, and nothing here ever turns them off.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class CameraPostProcessorMobile : MonoBehaviour
{
    public bool ForceRun;
    public PostProcessLayer ProcessLayer;
    public PostProcessVolume ProcessVolume;

    private void Awake()
    {
        if (!Static.IsMobile || ForceRun)
        {
            if (GraphicSettings.IsPostProcessingOn)
            {
                ProcessLayer.enabled = true;
                ProcessVolume.enabled = true;
            }
        }
    }
}
