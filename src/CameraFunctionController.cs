using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Passes on marker-count changes of the active scene's map as an event, skipping the value seen
/// right after a scene switch.
/// </summary>
public class CameraFunctionController : MonoBehaviour
{
    private IObservable<int> observable;
    private IDisposable disposable;
    private bool startValue;

    private void Awake()
    {
        // Scene events are only subscribed when the tools are initialized.
        if (Tools.IsInitialized)
        {
            EventManager.OnSceneChangeStarted += OnSceneChangeStarted;
            EventManager.OnSceneChangeEnded += OnSceneChangeEnded;
        }
    }

    private void OnSceneChangeStarted()
    {
        startValue = true;
    }

    private void OnSceneChangeEnded()
    {
        var sceneData = SceneListView.ActiveScene;

        if (sceneData != null)
        {
            // Drops the watcher on the previous scene's markers before watching the new scene.
            disposable?.Dispose();
            observable = UniRx.ObserveExtensions.ObserveEveryValueChanged<List<MapMarkerData>, int>(sceneData.MapData.MapMarkers, t => t.Count);
            disposable = ObservableExtensions.Subscribe(observable, OnMapMarkerCountChanged);
        }
    }

    private void OnMapMarkerCountChanged(int markerCount)
    {
        // The first value after a scene switch is the new scene's starting count, not a change, so
        // it is skipped.
        if (startValue)
        {
            startValue = false;
            return;
        }

        EventManager.OnMapMarkerCountChanged?.Invoke(markerCount);
    }


    private void OnDestroy()
    {
        disposable?.Dispose();
    }
}
