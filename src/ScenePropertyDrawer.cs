using TMPro;
using UnityEngine;

/// <summary>
/// The active scene's name, description and notes; with no scene selected it shows a hint instead.
/// </summary>
public class ScenePropertyDrawer : MonoBehaviour
{
    [SerializeField] private GameObject PropertiesPanel;
    [SerializeField] private TMP_Text HintText;
    [SerializeField] private TMP_Text SceneNameText;
    [SerializeField] private TMP_Text DescriptionText;
    [SerializeField] private TMP_Text NotesText;

    private void OnEnable()
    {
        EventManager.OnSceneChanged += Refresh;
        Refresh();
    }

    private void OnDisable()
    {
        EventManager.OnSceneChanged -= Refresh;
    }

    /// <summary>
    /// Called with the new name before the rename is applied to the scene.
    /// </summary>
    public void RefreshSceneName(string sceneName)
    {
        SceneNameText.text = sceneName;
    }

    private void Refresh()
    {
        SceneData scene = SceneListView.ActiveScene;
        PropertiesPanel.SetActive(scene != null);
        HintText.gameObject.SetActive(scene == null);
        HintText.text = STR.SelectSceneToSeeItsProperties;
        if (scene == null) return;

        SceneNameText.text = string.IsNullOrEmpty(scene.Name) ? STR.UntitledScene : scene.Name;
        DescriptionText.text = scene.Description;
        NotesText.text = scene.Notes;
    }
}
