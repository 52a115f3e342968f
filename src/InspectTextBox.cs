/*
 * Wraps a legacy InputField as an inspector text element with an optional title, change and
 * end-edit listeners, a read-only switch, focus control and a cursor swap on hover. A password box
 * shows plain text while the pointer is over it and is masked again when the pointer leaves.
 * Value-change listeners filter out a lone tab character by restoring the last cached text, which
 * Set seeds with the default value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Text;
using TMPro;

public class InspectTextBox : InspectElement, Interactable, IPointerEnterHandler, IPointerExitHandler, IFocusable
{
    public Texture2D cursorOff, cursorOn;

    [SerializeField]
    protected InputField InputField;

    [SerializeField]
    protected TMP_Text TitleText;

    public Graphic Background;

    /// <summary>
    /// Last accepted text; it is restored when a tab is typed into the box.
    /// </summary>
    private string cachedLastValue = null;
    /// <summary>
    /// Set only by SetInputContentType with Password and never cleared, so the hover reveal stays
    /// on from then on.
    /// </summary>
    private bool isPass;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // ForceLabelUpdate redraws the text so the switch between masked and plain text shows
        // immediately.
        if (isPass)
        {
            InputField.contentType = InputField.ContentType.Standard;
            InputField.ForceLabelUpdate();
        }
        Cursor.SetCursor(cursorOn, Vector3.zero, CursorMode.Auto);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (isPass)
        {
            InputField.contentType = InputField.ContentType.Password;
            InputField.ForceLabelUpdate();
        }
        Cursor.SetCursor(cursorOff, Vector3.zero, CursorMode.Auto);
    }

    public void SetTextWithoutNotify(string text)
    {
        InputField.SetTextWithoutNotify(text);
    }

    public void SetText(string text)
    {
        InputField.text = text;
    }

    public string GetText()
    {
        return InputField.text;
    }


    public string Value
    {
        get { return InputField.text; }
    }


    public void Set(string titleText, string defaultValue, UnityAction<string> onChanged = null)
    {
        if (TitleText != null)
        {
            TitleText.text = titleText;
        }

        // The text is assigned before the new listener is added, so onChanged is not called for
        // the default value; listeners added earlier are called.
        InputField.text = defaultValue;
        cachedLastValue = defaultValue;
        
        if (onChanged != null)
        {
            AddOnValueChangedListener(onChanged);
        }
    }

    public void Set(string defaultValue, UnityAction<string> onChanged = null)
    {
        // The single string serves both as the title and as the initial text.
        Set(defaultValue, defaultValue, onChanged);
    }

    public void AddOnEndEditListener(UnityAction<string> onChanged)
    {
        InputField.onEndEdit.AddListener(onChanged);
    }

    public void AddOnValueChangedListener(UnityAction<string> onChanged)
    {
        InputField.onValueChanged.AddListener(str =>
        {
            // In UTF-16 little-endian a lone tab gives the bytes 9 and 0, so the first byte
            // identifies it.
            var bytes = Encoding.Unicode.GetBytes(str);
            //NOTE Tab was typed, don't save it
            if (str.Length == 1 && bytes[0] == 9)
            {
                str = cachedLastValue;
                // Written without notify, so restoring the cached text does not re-enter this
                // listener.
                InputField.SetTextWithoutNotify(cachedLastValue);
            }
            
            cachedLastValue = str;
            onChanged?.Invoke(str);
        });
    }

    public void SetLayoutHeight(float layoutHeight)
    {
        LayoutElement.preferredHeight = layoutHeight;
    }

    public void SetInputContentType(InputField.ContentType contentType)
    {
        InputField.contentType = contentType;
        if (contentType == InputField.ContentType.Password)
        {
            isPass = true;
        }
    }

    public void SetInteractable(bool intractable)
    {
        // Interactivity is expressed as the inverse of readOnly rather than the field's
        // interactable flag, and IsInteractable reads it back the same way.
        InputField.readOnly = !intractable;
    }

    public bool IsInteractable()
    {
        return !InputField.readOnly;
    }

    public void HideTitle()
    {
        TitleText.gameObject.SetActive(false);
    }

    public void Focus()
    {
        // ActivateInputField starts text editing, and Select makes the field the EventSystem's
        // selected object.
        InputField.ActivateInputField();
        InputField.Select();
    }

    public bool IsFocused()
    {
        return InputField.isFocused;
    }
}
