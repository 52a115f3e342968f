/*
 * Sets up the scene once, on wake, in one of two ways. Mobile builds, the forced test flag, or a
 * low-memory machine get the fake background prefab and reduced textures. Anything else gets the
 * earth and camera prefabs at full texture resolution, with the mobile camera turned off.
 * Destroying the object restores the reduced limit.
 */
using UnityEngine;

public class AccountEarthInitializer : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.Transform FakeBacgkroundSpawnTrasform;
    [SerializeField]
    private bool ForceTestMobile;
    [SerializeField]
    private GameObject MobileCamera;
    [SerializeField]
    private UnityEngine.GameObject MobileFakeBackgroundPrefab;
    [SerializeField]
    private bool OnlyEditorNeverLoad;
    [SerializeField]
    private GameObject PCCameraPrefab;
    [SerializeField]
    private GameObject PCEarthPrefab;

    private bool shouldUseBasicMobileSettings()
    {
        // Either memory test alone is enough, and sizes are in megabytes: 16000 MB of system
        // memory with a 2048 MB GPU still counts as basic.
        return this.ForceTestMobile || SystemInfo.systemMemorySize < 7000 || SystemInfo.graphicsMemorySize < 4000;
    }
    private void Awake()
    {
        if (Static.IsMobile || this.shouldUseBasicMobileSettings())
        {
            Object.Instantiate<GameObject>(this.MobileFakeBackgroundPrefab, this.FakeBacgkroundSpawnTrasform).transform.SetSiblingIndex(0);
            // A limit of 3 skips the top three mip levels, so textures load at one eighth of their
            // full size.
            QualitySettings.masterTextureLimit = 3;
        }
        else
        {
            Object.Instantiate<GameObject>(this.PCEarthPrefab);
            Object.Instantiate<GameObject>(this.PCCameraPrefab);
            QualitySettings.masterTextureLimit = 0;
            this.MobileCamera.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {

        QualitySettings.masterTextureLimit = 3;

    }
}
