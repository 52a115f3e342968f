/*
 * Drives a delayed preview for the active scene's LanvetiaSetting and opens a connector prefab on
 * request. onRefresh reads the setting and starts a countdown when it has a Url. Update counts the
 * timer down each frame and, once it expires, calls ShowPreview, which forwards to the setting.
 * onRefresh resets CanPreview and the timer flag when no scene is active.
 */
using Altevel.MetropolisConnect.Popup;
using UnityEngine;

public class EditorLANVETIAController : SingletonBase<EditorLANVETIAController>
{
    public Transform TargetTransform;
    
    float LanvetiaPreviewTimer = 1f;
    public LanvetiaServiceConnector Prefab_LanvetiaServiceConnector;

    private bool CanPreview;
    
    private LanvetiaServiceConnection lanvetiaSetting;
    
    #region Unity Foundations

    private void Start()
    {
        // Outside data-source presentations the whole object is switched off, so Update never
        // runs.
        if (!Static.ActivePresent.IsDataSource)
            gameObject.SetActive(false);
    }

    private bool LanvetiaPreviewTimerRunning;
    
    public void TryGetLanvetiaPreview()
    {
        // Each call restarts the countdown at half a second, so repeated refreshes push the
        // preview back rather than adding to it.
        LanvetiaPreviewTimer = .5f;
        LanvetiaPreviewTimerRunning = true;
    }
    
    public override void onRefresh()
    {
        if (SceneListView.ActiveScene != null)
        {
            lanvetiaSetting = SceneListView.ActiveScene.ExtraData.LanvetiaSetting;

            if (lanvetiaSetting.Url.HasValue())
            {
                CanPreview = true;
                TryGetLanvetiaPreview();
            }
            else
            {
                CanPreview = false;
            }
        }
        else
        {
            lanvetiaSetting = null;
            CanPreview = false;
            LanvetiaPreviewTimerRunning = false;
        }
    }
    

    private void Update()
    {
        if (CanPreview)
        {
            if (LanvetiaPreviewTimerRunning)
            {
                LanvetiaPreviewTimer -= Time.deltaTime;
                
                if (LanvetiaPreviewTimer <= 0)
                {
                    if (instance.CanPreview)
                    {
                        LanvetiaPreviewTimerRunning = false;
                        instance.ShowPreview();
                    }
                    else
                    {
                        TryGetLanvetiaPreview();
                    }
                }
            }
        }
    }

    public void ShowPreview()
    {
        if (CanPreview)
            lanvetiaSetting.ShowPreview();
    }
    
    public void OnClicked_ConnectLANVETIA()
    {
        Instantiate(Prefab_LanvetiaServiceConnector, TargetTransform);
    }
    
    #endregion
}
