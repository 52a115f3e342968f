using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The save and exit buttons of the additive "TextEditor" scene, reached statically by whoever
/// opened it: Load fills the editor, OnSaved fires with LastSavedJson set, OnExit fires before the
/// scene closes.
/// </summary>
public class TextEditorFileSettings : MonoBehaviour
{
    public static UnityEvent OnSaved = new UnityEvent();
    public static UnityEvent OnExit = new UnityEvent();
    public static string LastSavedJson;

    public static void Load(string json, int backgroundValue)
    {
        RuntimeTextEditor.Instance.Load(JsonUtility.FromJson<ElementList>(json));
        RuntimeTextEditor.Instance.SetSliderValue(backgroundValue);
    }

    public void OnClicked_Save()
    {
        LastSavedJson = RuntimeTextEditor.Instance.GetJson();
        OnSaved.Invoke();
    }

    /// <summary>
    /// Closes the editor scene by destroying its root objects.
    /// </summary>
    public void OnClicked_Exit()
    {
        OnExit.Invoke();
        foreach (GameObject root in gameObject.scene.GetRootGameObjects())
        {
            Destroy(root);
        }
    }
}
