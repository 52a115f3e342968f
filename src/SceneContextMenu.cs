/*
 * Shows a context menu at the mouse for one scene box. The Enable or Disable label depends on
 * whether the scene is in its group's disabled list, and Paste is enabled only when the clipboard
 * holds a SceneData. Each action hides the menu and then works on the stored box.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneContextMenu : MonoBehaviour
{
    EditorSceneBox connectedSceneBox;
    public Button PasteButton;
    public Text ShowHideText;
    bool isDisabled;

    public void Show(EditorSceneBox sceneBox)
    {
        transform.position = Input.mousePosition;
        connectedSceneBox = sceneBox;

        if (transform.position.y < 300)
        {
            transform.position += new Vector3(0, 225);
        }
        // Cached here and passed to SetActiveForPresentation, so the toggle acts on the state
        // shown when the menu opened.
        isDisabled = sceneBox.SceneData.ParentGroup.DisabledScenes.Contains(sceneBox.SceneData.Id);
        if (isDisabled)
        {
            ShowHideText.text = STR.Enable;
        }
        else
        {
            ShowHideText.text = STR.Disable;
        }
        PasteButton.interactable = Clipboard.CanPaste(typeof(SceneData));
        gameObject.SetActive(true);
    }

    public void OnClicked_Rename()
    {
        Close();
        connectedSceneBox.OnClicked_RenameScene();
    }

    public void OnClicked_Move()
    {
        Close();
        connectedSceneBox.OnClicked_MoveScene();
    }

    public void OnClicked_Copy()
    {
        Close();
        Clipboard.Copy(connectedSceneBox.SceneData);
    }

    public void OnClicked_Paste()
    {
        Close();
        var sceneClone = Clipboard.Paste<SceneData>();
        sceneClone = sceneClone.GetLinked();

        // The pasted copy goes right after the connected scene in the same group, and only once
        // Unlink succeeds. With scenes [A, B] and B clicked, it lands at index 2.
        sceneClone.Unlink(() =>
        {
            int index = connectedSceneBox.SceneData.ParentGroup.Scenes.IndexOf(connectedSceneBox.SceneData);
            sceneClone.ParentGroup = connectedSceneBox.SceneData.ParentGroup;
            connectedSceneBox.SceneData.ParentGroup.Scenes.Insert(index + 1, sceneClone);
            sceneClone.Save();
        }, () =>
        {
            Debug.LogError("Sahne bağı kopartılamadı.");
        });
    }

    public void OnClicked_ShowHide()
    {
        Close();
        connectedSceneBox.SetActiveForPresentation(isDisabled, true);
    }

    public void OnClicked_Delete()
    {
        Close();
        connectedSceneBox.OnClicked_DeleteScene();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
