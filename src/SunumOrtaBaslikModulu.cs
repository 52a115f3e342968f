/*
 * Fills the centre title with one text per active group name and shows the active scene's name.
 * When no group is set, the first text shows the presentation's name instead.
 */
using TMPro;
using UnityEngine;

public class SunumOrtaBaslikModulu : SingletonBase<SunumOrtaBaslikModulu> {
    public TextMeshProUGUI[] groupTexts;
    public GameObject sceneObject;
    public TextMeshProUGUI sceneText;

    public override void onRefresh() {
        bool isNull = true;
        // groupTexts needs at least ActiveGroups.Count entries; texts past that count keep their
        // old content.
        for (int i = 0; i < GroupListView.ActiveGroups.Count; i++) {
            if (GroupListView.ActiveGroups[i] != null) {
                isNull = false;
                groupTexts[i].text = GroupListView.ActiveGroups[i].Name;
            } else {
                groupTexts[i].text = string.Empty;
            }
        }

        sceneObject.SetActive(SceneListView.ActiveScene != null);
        if (sceneObject.activeSelf) {
            sceneText.text = SceneListView.ActiveScene.Name;
        }

        if (isNull) {
            groupTexts[0].text = Static.ActivePresent.Name;
        }
    }

    public void OnClicked_Group(int buttonIndex) {
        // A null group or GroupBox does nothing, while an index outside ActiveGroups throws.
        GroupListView.ActiveGroups[buttonIndex]?.GroupBox?.OnLeftClicked();
    }
}
