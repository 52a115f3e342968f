/*
 * Links the media manager to scene changes. On each scene change it closes the manager and reloads
 * its media list from the active scene, marking it ready only when media exist. SetFirtViewMedia
 * opens the viewer on the first or last item, and closing the manager requests audio playback with
 * null.
 */
using Single;
using System;
using UnityEngine;

public class MediaManagerController : Single.SingletonBase<MediaManagerController>
{
    MediaManager _MediaManager;

    private bool started;
    public void Start()
    {
        // The guard makes Start run its setup once, so an extra call does not subscribe the
        // handlers twice.
        if (!started)
        {
            started = true;
            _MediaManager = GetComponent<MediaManager>();
            EventManager.OnSceneChanged += OnSceneChanged_EventHandler;
            _MediaManager.OnOpen += OnMediaManagerOpen_EventHandler;
            _MediaManager.OnClose += OnMediaManagerClose_EventHandler;
        }
    }

    private void OnMediaManagerClose_EventHandler()
    {
        AudioPlayer.Instance.RequestPlayback(null);
    }

    private void OnMediaManagerOpen_EventHandler()
    {
    }

    public void OnDestroy()
    {
        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
    }

    public void SetFirtViewMedia(bool forward)
    {
        _MediaManager.Open = true;
        if (forward)
        {
            _MediaManager.MediaList.Index = 0;
        }
        else
        {
            // With 5 items the index becomes 4; with 0 items Max keeps it at 0 instead of -1.
            _MediaManager.MediaList.Index = Mathf.Max(0, _MediaManager.MediaList.MediaCount -1);
        }

        

    }
    public void OnSceneChanged_EventHandler()
    {
        if (_MediaManager.Open)
        {
            _MediaManager.Open = false;
        }
        var data = SceneListView.ActiveScene.Medias;
        if (data!=null && data.Count > 0)
        {
     
            // The old list is disposed only when it holds items, before it is re-initialized with
            // the new scene's media.
            if (_MediaManager.MediaList.MediaCount > 0)
            {
                _MediaManager.MediaList.Dispose();
            }

            _MediaManager.MediaList.Initalize(data);
            _MediaManager.Ready = true;
            
        }
        else
        {
            
            // With no media for the scene, the list keeps its previous contents but the manager is
            // marked not ready.
            _MediaManager.Ready = false;
           
        }

    }
}
