/*
 * Leaves preview mode for the editor, through the button or the Escape key, and returns to the
 * scene that was active.
 */
using DG.Tweening;
using Single;
using UnityEngine;
using UnityEngine.UI;

public class PresenterPreviewModeView : MonoBehaviour
{
    public Button PreviewButton;
    private void Start()
    {
        PreviewButton.onClick.AddListener(() =>
                {
                    // The scene is captured before the editor loads. The callback restores it once
                    // the editor starts and then clears RunOnEditorStart so it runs only once.
                    var lastScene = SceneListView.ActiveScene;
                    Static.LoadEditor(Static.ActivePresent);
                    Static.RunOnEditorStart += () => {
                        SceneListView.ActiveScene = lastScene;
                        Static.RunOnEditorStart = null;
                    };
                });
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape goes through the same button listener, so both paths behave the same.
            PreviewButton.onClick.Invoke();
        }

    }

}
