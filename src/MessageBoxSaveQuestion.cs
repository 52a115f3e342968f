/*
 * Shows a modal save question with Save, Don't Save and Cancel buttons. Each button runs its
 * callback and then destroys the dialog. Enter, keypad Enter and Space press Save, and Escape
 * presses Cancel. If onCancel is null, Cancel still closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MessageBoxSaveQuestion : MonoBehaviour
{
    [SerializeField] private Text Text;
    [SerializeField] private Button SaveButton;
    [SerializeField] private Button DontSaveButton;
    [SerializeField] private Button CancelButton;

    public void Prepare(string message, UnityAction onSave, UnityAction onDontSave, UnityAction onCancel)
    {
        Text.text = message;

        SaveButton.onClick.AddListener(onSave);
        DontSaveButton.onClick.AddListener(onDontSave);
        if (onCancel != null) CancelButton.onClick.AddListener(onCancel);

        // The Destroy listeners are added after the callbacks, so each callback runs before the
        // dialog is removed.
        SaveButton.onClick.AddListener(Destroy);
        DontSaveButton.onClick.AddListener(Destroy);
        CancelButton.onClick.AddListener(Destroy);

        // Clearing the selection stops a previously focused UI element from also reacting to the
        // Enter or Space press that this dialog handles.
        EventSystem.current.SetSelectedGameObject(null);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space))
            SaveButton.onClick.Invoke();

        if (Input.GetKeyDown(KeyCode.Escape))
            CancelButton.onClick.Invoke();
    }

    private void Destroy()
    {
        Destroy(gameObject);
    }
}
