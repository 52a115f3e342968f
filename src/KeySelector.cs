/*
 * Defines rebindable key actions and the settings control that edits them. Each KeySelection maps
 * a Keys id to a primary and a secondary KeyCode. KeySelectionData answers held or pressed queries
 * by checking both bindings of the first entry with that id. IN_KeySelector builds one row per
 * entry; clicking a binding button records which entry and which slot is waiting, and Update then
 * assigns the next pressed key to that slot. A rejected key keeps the old binding, and a key equal
 * to the other slot's key clears that other slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Serializable pair of a button and its label, one for each binding slot in a key row.
/// </summary>
[Serializable]
public class ButtonText
{
    public TMPro.TMP_Text Text;
    public Button Button;
}

/// <summary>
/// Component on the row prefab: the action title plus its primary and secondary binding buttons.
/// </summary>
public class IN_KeyInputView : MonoBehaviour
{
    public TMPro.TMP_Text Title;
    public ButtonText FirstInput;
    public ButtonText SecondaryInput;
}

[Serializable]
public class KeySelection
{
    /// <summary>
    /// A getter-only auto-property that Unity does not serialize, so each constructed instance gets
    /// a new Guid, used only to match rows within the current run.
    /// </summary>
    public Guid ID { get; }
    public Keys KeyId;
    public KeyCode FirstKey;
    public KeyCode SecondaryKey;

    [SerializeField] private string TRName;
    [SerializeField] private string ENName;

    public KeySelection()
    {
        ID = Guid.NewGuid();
    }

    public string GetName()
    {
        // Picks the Turkish or English name according to the init config's language flag.
        return Tools.GetInitConfig().IsTurkish ? TRName : ENName;
    }
}

[Serializable]
public class KeySelectionData : System.Collections.Generic.IEnumerable<KeySelection>
{
    public System.Collections.Generic.List<KeySelection> KeySelections = new System.Collections.Generic.List<KeySelection>();

    /// <summary>
    /// Only the first entry with the given id is checked, and an id with no entry returns false.
    /// </summary>
    public bool GetKey(Keys keyId)
    {
        for (int i = 0; i < KeySelections.Count; i++)
        {
            if (KeySelections[i].KeyId == keyId)
            {
                var data = KeySelections[i];

                return Input.GetKey(data.FirstKey) ||
                       Input.GetKey(data.SecondaryKey);
            }
        }

        return false;
    }

    /// <summary>
    /// Same lookup as GetKey, but true only on the frame a bound key goes down.
    /// </summary>
    public bool GetKeyDown(Keys keyId)
    {
        for (int i = 0; i < KeySelections.Count; i++)
        {
            if (KeySelections[i].KeyId == keyId)
            {
                var data = KeySelections[i];

                return Input.GetKeyDown(data.FirstKey) ||
                       Input.GetKeyDown(data.SecondaryKey);
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the list's own enumerator, so foreach over the data walks KeySelections in list
    /// order.
    /// </summary>
    public System.Collections.Generic.IEnumerator<KeySelection> GetEnumerator()
    {
        return KeySelections.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

public class IN_KeySelector : SettingInput
{
    [SerializeField] private IN_KeyInputView KeyInputViewPrefab;
    [SerializeField] private Transform KeyContent;

    /// <summary>
    /// Identifies the entry waiting for a key; Update compares it with each entry's ID.
    /// </summary>
    private Guid activeKeySelectionId;
    private KeySelectionData keySelectionData;
    /// <summary>
    /// True from a binding button click until Update handles the next key press.
    /// </summary>
    private bool selectionActive;
    /// <summary>
    /// Chooses which slot the next key fills: true for FirstKey, false for SecondaryKey.
    /// </summary>
    private bool primaryActive;
    /// <summary>
    /// Row whose labels Update rewrites after a key is captured.
    /// </summary>
    private IN_KeyInputView activeInputView;

    /// <summary>
    /// KeySelection is a class, so Update edits the caller's entries in place and the passed data
    /// shows the new bindings.
    /// </summary>
    public void SetKeySelections(KeySelectionData data)
    {
        keySelectionData = data;
        CreateView();
    }

    void CreateView()
    {
        foreach (var keySelection in keySelectionData.KeySelections)
        {
            var newInput = Instantiate(KeyInputViewPrefab, KeyContent);
            newInput.gameObject.SetActive(true);
            SetKeySelectionView(keySelection, newInput);
        }
    }

    void SetKeySelectionView(KeySelection keySelection, IN_KeyInputView keyInput)
    {
        keyInput.Title.text = keySelection.GetName();

        keyInput.FirstInput.Text.text = HandleNonInput(keySelection.FirstKey);
        keyInput.SecondaryInput.Text.text = HandleNonInput(keySelection.SecondaryKey);

        // A click only arms capture and shows the press-any-key prompt; the binding itself changes
        // in Update.
        keyInput.FirstInput.Button.onClick.AddListener(() =>
        {
            activeInputView = keyInput;
            primaryActive = true;
            selectionActive = true;
            activeKeySelectionId = keySelection.ID;
            keyInput.FirstInput.Text.text = STR.PressAnyKey;
        });

        keyInput.SecondaryInput.Button.onClick.AddListener(() =>
        {
            activeInputView = keyInput;
            primaryActive = false;
            selectionActive = true;
            activeKeySelectionId = keySelection.ID;
            keyInput.SecondaryInput.Text.text = STR.PressAnyKey;
        });
    }

    /// <summary>
    /// Gives localized labels for None, Return, Escape and the arrow keys; any other key shows its
    /// enum name, so KeyCode.F5 shows as F5.
    /// </summary>
    string HandleNonInput(KeyCode keySelectionFirstKey)
    {
        switch (keySelectionFirstKey)
        {
            case KeyCode.None: return STR.None;
            case KeyCode.Return: return STR.Return;
            case KeyCode.Escape: return STR.ESC;
            case KeyCode.LeftArrow: return STR.LeftArrowKey;
            case KeyCode.RightArrow: return STR.RightArrowKey;
            case KeyCode.UpArrow: return STR.UpArrowKey;
            case KeyCode.DownArrow: return STR.DownArrowKey;
        }

        return keySelectionFirstKey.ToString();
    }

    bool IsValid(KeyCode keyCode)
    {
        // Delete, mouse buttons Mouse0 to Mouse6 and both Windows keys are rejected as bindings.
        var disabledKeys = new KeyCode[]
        {
            KeyCode.Delete,
            KeyCode.Mouse0,
            KeyCode.Mouse1,
            KeyCode.Mouse2,
            KeyCode.Mouse3,
            KeyCode.Mouse4,
            KeyCode.Mouse5,
            KeyCode.Mouse6,
            KeyCode.LeftWindows,
            KeyCode.RightWindows,
        };
        foreach (var disabledKey in disabledKeys)
        {
            if (disabledKey == keyCode)
                return false;
        }

        return true;
    }

    void Update()
    {
        if (selectionActive)
        {
            if (Input.anyKeyDown)
            {
                // Scans every KeyCode value in enum order; if several keys go down in the same
                // frame, each one is assigned in turn and the last one stays.
                foreach (KeyCode pressedKey in Enum.GetValues(typeof(KeyCode)))
                {
                    var key = pressedKey;
                    if (Input.GetKeyDown(key))
                    {
                        foreach (var keySelection in keySelectionData.KeySelections)
                        {
                            if (keySelection.ID == activeKeySelectionId)
                            {
                                if (primaryActive)
                                {
                                    // A rejected key falls back to the slot's current binding, so
                                    // capture ends with the slot unchanged.
                                    if (!IsValid(key))
                                        key = keySelection.FirstKey;

                                    keySelection.FirstKey = key;

                                    activeInputView.FirstInput.Text.text = HandleNonInput(key);

                                    // Example: setting the primary to A while the secondary is A
                                    // clears the secondary to None.
                                    if (keySelection.SecondaryKey == key)
                                    {
                                        keySelection.SecondaryKey = KeyCode.None;
                                        activeInputView.SecondaryInput.Text.text = HandleNonInput(KeyCode.None);
                                    }
                                }
                                else
                                {
                                    if (!IsValid(key))
                                        key = keySelection.SecondaryKey;

                                    keySelection.SecondaryKey = key;

                                    activeInputView.SecondaryInput.Text.text = HandleNonInput(key);

                                    if (keySelection.FirstKey == key)
                                    {
                                        keySelection.FirstKey = KeyCode.None;
                                        activeInputView.FirstInput.Text.text = HandleNonInput(KeyCode.None);
                                    }
                                }

                                // Capture ends here, so later key presses are ignored until a slot
                                // button is clicked again.
                                selectionActive = false;
                            }
                        }
                    }
                }
            }
        }
    }
}
