/*
 * Refreshes itself once at Start and again on each scene change, and its onRefresh refreshes five
 * other presentation modules in a fixed order. OnDestroy removes the scene-change handler so that
 * a destroyed module is no longer called.
 */
using UnityEngine;

public class SunumBaslikModulu : SingletonBase<SunumBaslikModulu> {
    private void Start() {
        SingletonBase<SunumBaslikModulu>.Refresh();
        EventManager.OnSceneChanged += SingletonBase<SunumBaslikModulu>.Refresh;
    }

    private void OnDestroy() {
        EventManager.OnSceneChanged -= SingletonBase<SunumBaslikModulu>.Refresh;
    }

    public override void onRefresh() {
        SingletonBase<SceneNameModule>.Refresh();
        SingletonBase<SunumOrtaBaslikModulu>.Refresh();
        SingletonBase<SunumHaritaModulu>.Refresh();
        SingletonBase<GostergeModulu>.Refresh();
        SingletonBase<SceneNotesModule>.Refresh();
    }
}
