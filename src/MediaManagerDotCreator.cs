/*
 * Draws one dot per media item while the media manager is open, with the current item's dot blue
 * and the others white. Dots are built on open, destroyed on close and recoloured when the list
 * index changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MediaManagerDotCreator : MonoBehaviour
{

    [SerializeField] MediaManager _MediaManager;
    [SerializeField] Image DotPrefab;
    [SerializeField] Transform DotContent;
    /// <summary>
    /// Null until the first open and again after each close; the index handler returns early in
    /// that case.
    /// </summary>
    List<Image> dots;

    // Start is called before the first frame update
    void Start()
    {
        _MediaManager.MediaList.OnIndexChanged += OnIndexChanged_EventHandler;
        _MediaManager.OnOpen += OnMediaManagerOpenEventHandler;
        _MediaManager.OnClose += ClearDots;
    }

    void OnDestroy()
    {
        _MediaManager.MediaList.OnIndexChanged -= OnIndexChanged_EventHandler;
        _MediaManager.OnOpen -= OnMediaManagerOpenEventHandler;
        _MediaManager.OnClose -= ClearDots;
    }

    void OnMediaManagerOpenEventHandler()
    {
        dots = new List<Image>();

        for (int i = 0; i < _MediaManager.MediaList.MediaCount; i++)
        {
            Image obj = Instantiate(DotPrefab, DotContent, false);
            obj.gameObject.SetActive(true);
            dots.Add(obj);
        }
        // Skipped when MediaCount is 0, because the list is empty.
        if (dots.Count > 0)
        {
            dots[_MediaManager.MediaList.Index].color = Color.blue;
        }

    }

    void ClearDots()
    {
        // Needs a preceding open, since dots is null otherwise.
        foreach (Image dot in dots)
        {
            Destroy(dot.gameObject);
        }
        dots = null;
    }

    private void OnIndexChanged_EventHandler(int oldIndex, int index)
    {
        if (dots == null)
        {
            return;
        }

        // Both indices must fall within the dots built at open time, so the media count must stay
        // the same while the manager is open.
        dots[oldIndex].color = Color.white;
        dots[index].color = Color.blue;
    }
}
