/*
 * Keeps a header breadcrumb that shows up to three active group names and the active scene name.
 * It refreshes on every scene change and whenever the singleton is refreshed. ActiveScene sets the
 * active group before raising OnSceneChanged, so the group slots read here are already current.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OrtaBaslikModulu : SingletonBase<OrtaBaslikModulu> {

    public GameObject[] groupObjects;
    public TMP_Text[]  groupTexts;
    public GameObject[] groupSeperators;

    public GameObject  sceneSeperator;
    public GameObject  sceneObject;
    public TMP_Text    sceneText;

    public ScenePropertyDrawer PropertyDrawer;

    void Start() {
        OnSceneChanged_EventHandler();
        // Needs a loaded present, and sets the toolbar title to the present's name in upper case.
        FileToolbar.Instance.SetTitle(Static.ActivePresent.Name.ToUpperLocal());
    }


    void OnEnable() {

        EventManager.OnSceneChanged += OnSceneChanged_EventHandler;
    }

    void OnDisable() {

        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
    }

    public void OnSceneChanged_EventHandler() {
        
        for(int i = 0; i < GroupListView.ActiveGroups.Count; i++) {

            // groupObjects and groupTexts need an entry for each of the three ActiveGroups slots.
            groupObjects[i].SetActive(GroupListView.ActiveGroups[i] != null);
            
            if(groupObjects[i].activeSelf) {

                groupTexts[i].text = GroupListView.ActiveGroups[i].Name.ToUpperLocal();
            }
            else {
                groupTexts[i].text = string.Empty;
            }

            // Separator i-1 sits before group i and is shown only when that group is shown. Null
            // separators are skipped.
            if(i > 0 && groupSeperators[i - 1] != null) {

                groupSeperators[i - 1].SetActive(groupObjects[i].activeSelf);
            }
        }

        sceneObject.SetActive(SceneListView.ActiveScene != null);
        
        if (sceneSeperator != null)
        {
            sceneSeperator.SetActive(sceneObject.activeSelf);
        }

        if (sceneObject.activeSelf && SceneListView.ActiveScene != null)
            sceneText.text = SceneListView.ActiveScene.Name.ToUpperLocal();
    }

    public override void onRefresh() {

        OnSceneChanged_EventHandler();
    }
}
