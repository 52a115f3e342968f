/*
 * Filters the children of a group list and a scene list as the user types, by case-insensitive
 * name, or for scenes by exact media count with a medias= query. When the group or scene changes
 * during a search, the search text is cleared, which shows every child again. The list then
 * scrolls to the first highlighted entry.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bundles a search field with the parent whose children it filters and the scroll rect that shows
/// them.
/// </summary>
[Serializable]
public class SearchInputContent
{
    public TMP_InputField InputField;
    public Transform Content;
    public ScrollRect ScrollRect;
}
public class SearchController : MonoBehaviour
{
    public SearchInputContent SceneSearch;
    public SearchInputContent GroupSearch;


    void Start()
    {
        GroupSearch.InputField.onValueChanged.AddListener((string value) =>
        {
            SearchAndValidateEnabled<GroupBox>(GroupSearch.Content,
                (GroupBox t) =>
                {
                    return t != null && t.GroupData.Name.ToUpper().Contains(value.ToUpper());
                });
        });

        SceneSearch.InputField.onValueChanged.AddListener((string value) =>
        {
            string mediaCountText = "medias=";

            // The number is read from the text after the prefix's length, so the prefix must start
            // the query. "medias=3" shows scenes with exactly three medias, while "medias=" alone
            // or "medias=x" changes nothing and keeps the previous filter.
            if (value.Contains(mediaCountText))
            {
                if (value.Length > mediaCountText.Length)
                {
                    int mediaCount = 0;

                    int index = mediaCountText.Length;
                    string val = value.Substring(index);
                    if (int.TryParse(val, out mediaCount))
                    {
                        SearchAndValidateEnabled<SceneBox>(SceneSearch.Content,
                        (SceneBox t) =>
                        {
                            return t != null && t.SceneData.Medias.Count == mediaCount;
                        });
                    }
                }
            }
            else
            {
                SearchAndValidateEnabled<SceneBox>(SceneSearch.Content,
                (SceneBox t) =>
                {
                    return t != null && t.SceneData.Name.ToUpper().Contains(value.ToUpper());
                });
            }
        });
        EventManager.OnGroupChanged += OnGrupChanged_EventHandler;
        EventManager.OnSceneChanged += OnSceneChanged_EventHandler;
    }
    private void OnDisable()
    {
        EventManager.OnGroupChanged -= OnGrupChanged_EventHandler;
        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
    }

    private void OnGrupChanged_EventHandler()
    {
        if (string.IsNullOrEmpty(GroupSearch.InputField.text))
            return;

        // Clearing the text raises onValueChanged with an empty query, which every child carrying
        // the component matches, so the full list returns before the snap.
        GroupSearch.InputField.text = "";
        GroupBox g = null;
        foreach (Transform t in GroupSearch.Content)
        {
            GroupBox S = t.GetComponent<GroupBox>();
            if (S.Highlight.activeInHierarchy)
            {
                g = S;
                break;
            }
        }

        if (g != null)
            SnapTo(g.transform as RectTransform, GroupSearch.Content as RectTransform, GroupSearch.ScrollRect);
    }
    private void OnSceneChanged_EventHandler()
    {
        if (string.IsNullOrEmpty(SceneSearch.InputField.text))
            return;

        SceneSearch.InputField.text = "";

        SceneBox g = null;
        foreach (Transform t in SceneSearch.Content)
        {
            SceneBox S = t.GetComponent<SceneBox>();
            if (S.Highlight.activeInHierarchy)
            {
                g = S;
                break;
            }
        }

        if (g != null)
            SnapTo(g.transform as RectTransform, SceneSearch.Content as RectTransform, SceneSearch.ScrollRect);
    }

    /// <summary>
    /// Shows only the children whose component passes the predicate. A child without a T gives
    /// null, which the predicates here reject, so it is hidden.
    /// </summary>
    public void SearchAndValidateEnabled<T>(Transform content, Func<T, bool> value)
    {
        List<Transform> filteredChild = new List<Transform>();
        foreach (Transform t in content)
        {
            T component = t.GetComponent<T>();
            if (value.Invoke(component))
            {
                filteredChild.Add(t);
            }
        }

        foreach (Transform t in content)
        {
            if (filteredChild.Contains(t))
            {
                t.gameObject.SetActive(true);
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    private void SnapTo(RectTransform target, RectTransform contentPanel, ScrollRect scrollRect)
    {
        // Forces a layout pass so positions are current, then sets the content's anchored position
        // to the offset between content and target in the scroll rect's space. Example: content at
        // (0, 0) and target at (0, -300) give anchoredPosition (0, 300).
        Canvas.ForceUpdateCanvases();
        contentPanel.anchoredPosition =
                (Vector2)scrollRect
                    .transform.InverseTransformPoint(contentPanel.position)
                - (Vector2)scrollRect.transform.InverseTransformPoint(target.position);
    }
}
