/*
 * A clickable scene entry in the scene list. It shows the scene's name, highlights itself while
 * its scene is active, and makes its scene active when clicked. AddAsExistingScene links the box
 * and the scene to each other.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class SceneBox : MonoBehaviour
{
    public TextWrapper       Text_Name;
    public GameObject        Highlight;

    public SceneData SceneData;

    protected SceneListView sceneListView;

    public SceneBox AddAsExistingScene(SceneListView sceneListView, SceneData sceneData, GroupData parentGroupData)
    {
        this.sceneListView = sceneListView;
        
        SceneData = sceneData;
        // Sets the scene's parent group, which ActiveScene later makes the active group.
        SceneData.ParentGroup = parentGroupData;
        SceneData.SceneBox = this;

        return this;
    }

    protected virtual void Start()
    {
        RefreshName();
        // Listens from Start until OnDestroy, while OnEnable refreshes the highlight whenever the
        // box is enabled again.
        EventManager.OnSceneChanged += UpdateView;
    }

    private void OnDestroy()
    {
        EventManager.OnSceneChanged -= UpdateView;
    }

    private void OnEnable()
    {
        UpdateView();
    }

    public void RefreshName()
    {
        if (!string.IsNullOrEmpty(SceneData.Name))
        {
            Text_Name.text = SceneData.Name;
        }
        else
        {
            Text_Name.text = STR.UnnamedScene;
        }

        // Keeps the header in step when the active scene is renamed.
        if (SceneListView.ActiveScene == SceneData)
            OrtaBaslikModulu.Refresh();

    }


    public virtual void OnLeftClicked()
    {
        SceneListView.ActiveScene = SceneData;
        GroupListView.Instance.UpdateSceneIndexFor(SceneData);
    }

    public virtual void UpdateView()
    {
        Highlight.SetActive(SceneData.Equals(SceneListView.ActiveScene));
    }

}
