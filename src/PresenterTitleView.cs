/*
 * Drives the presentation title bar. When no scene is active it shows the presentation name.
 * Otherwise it shows a scene-name badge and up to three ancestor group labels. Colours come from
 * UserSettings. On each scene change the group labels are rebuilt, and the badge shrinks if its
 * text is stale. When the camera stops moving, the badge takes the new scene name and scales back
 * up. Start applies the colours, runs the pending presenter-start callback once, and then handles
 * the current scene.
 */
using DG.Tweening;
using Single;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PresenterTitleView : SingletonBase<PresenterTitleView>
{
    public TMP_Text PresentationNameText;
    public GameObject[] Groups;
    public TMP_Text[] GroupTexts;
    public GameObject GroupSeperator;
    public GameObject SceneNameContent;
    public TMP_Text SceneText;
    SceneData activeScene;

    void Start()
    {
        PresentationNameText.text = Static.ActivePresent.Name;
        PresentationNameText.color = UserSettings.GetColor("ColorTitleText");
        SceneText.color = UserSettings.GetColor("ColorSceneText");
        SceneText.text = string.Empty;
        SceneNameContent.GetComponent<Image>().color = UserSettings.GetColor("ColorSceneNameBackground");
        SceneNameContent.GetComponent<Outline>().effectColor = UserSettings.GetColor("ColorSceneText");
        GetComponent<Image>().color = UserSettings.GetColor("ColorTitleBackground");

        // The badge starts at zero scale, so the first camera stop grows it into view.
        SceneNameContent.transform.localScale = Vector3.zero;

        // The callback is cleared right after it is invoked, so it runs only for this start.
        Static.RunOnPresenterStart?.Invoke();
        Static.RunOnPresenterStart = null;

        OnSceneChanged_EventHandler();
    }

    private void OnEnable()
    {
        EventManager.OnSceneChanged += OnSceneChanged_EventHandler;
        EventManager.OnCameraMovementStop += OnCameraMovementStopped_EventHandler;
    }

    private void OnDisable()
    {
        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
        EventManager.OnCameraMovementStop -= OnCameraMovementStopped_EventHandler;
    }

    public void OnCameraMovementStopped_EventHandler()
    {
        if (activeScene != null)
        {
            SceneText.text = activeScene.Name;
            SceneNameContent.transform.DOScale(1, 0.25f);
        }
    }

    public void OnSceneChanged_EventHandler()
    {
        PresentationNameText.color = UserSettings.GetColor("ColorTitleText");
        // In selection mode the bar is left as it is, apart from the title colour set above.
        if (PresenterUIController.SelectionMode)
            return;
        HideGrupViews();
        activeScene = SceneListView.ActiveScene;
        if (activeScene != null)
        {

            // Example: a parent chain four levels deep fills slots 2, 1 and 0 with the three
            // nearest groups and shows the separator. A chain three deep fills slots 1 and 0 with
            // the two nearest groups. A chain of one or two levels shows only the direct parent,
            // in slot 0. In the deeper cases the topmost ancestor is never shown.
            if (activeScene.ParentGroup?.ParentGroup?.ParentGroup?.ParentGroup != null)
            {
                SetGroupView(2, activeScene.ParentGroup);

                SetGroupView(1, activeScene.ParentGroup.ParentGroup);

                SetGroupView(0, activeScene.ParentGroup.ParentGroup.ParentGroup);
                GroupSeperator.SetActive(true);
            }
            else if (activeScene.ParentGroup?.ParentGroup?.ParentGroup != null)
            {
                SetGroupView(1, activeScene.ParentGroup);

                SetGroupView(0, activeScene.ParentGroup.ParentGroup);
            }
            else if (activeScene.ParentGroup != null)
            {
                SetGroupView(0, activeScene.ParentGroup);
            }
            // A stale badge shrinks now. OnCameraMovementStopped_EventHandler later writes the new
            // name and scales the badge back to 1.
            if (SceneText.text != SceneListView.ActiveScene.Name)
                SceneNameContent.transform.DOScale(0, 0.3f);
        }
        // The presentation name and the scene badge are mutually exclusive.
        PresentationNameText.gameObject.SetActive(activeScene == null);
        SceneNameContent.SetActive(activeScene != null);
    }

    void HideGrupViews()
    {
        for (int i = 0; i < Groups.Length; i++)
        {
            Groups[i].SetActive(false);
        }
        GroupSeperator.SetActive(false);
    }

    void SetGroupView(int index, GroupData groupData)
    {
        GroupTexts[index].color = UserSettings.GetColor("ColorTitleText");
        Groups[index].gameObject.SetActive(true);
        // Indices run up to 2, so Groups and GroupTexts each need at least three entries.
        GroupTexts[index].text = groupData.Name.ToUpperLocal();
    }
}
