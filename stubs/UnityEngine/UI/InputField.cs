// Stand-in for the Unity engine's InputField (UnityEngine.UI): the text with its content-type validation and
// character limit, focus (selecting the field activates it and selects the whole text; deselecting ends the
// edit), the selection (typing replaces it), and the events as the engine raises them: onValueChanged when the
// text changes (by code or typing; SetTextWithoutNotify does not), onEndEdit when the edit ends. The label
// (textComponent) shows the text, masked for passwords.
// Typing comes from the host (Player.TypeInto).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private bool m_ReadOnly;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;

        [NonSerialized] private bool m_AllowInput;
        [NonSerialized] private int m_SelectionAnchor;
        [NonSerialized] private int m_SelectionFocus;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool isFocused { get { return m_AllowInput; } }

        /// <summary>
        /// Only stores the type; the engine's setter also sets the line type, input type, keyboard
        /// type and character validation to match it.
        /// </summary>
        public ContentType contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        public int characterLimit
        {
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit);
            }
        }

        // Selection ends, as string indices clamped to the text.
        public int selectionAnchorPosition
        {
            set { m_SelectionAnchor = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public int selectionFocusPosition
        {
            set { m_SelectionFocus = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public void MoveTextEnd(bool shift)
        {
            m_SelectionFocus = m_Text.Length;
            if (!shift) m_SelectionAnchor = m_SelectionFocus;
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        private CharValidation Validation
        {
            get
            {
                switch (m_ContentType)
                {
                    case ContentType.IntegerNumber: case ContentType.Pin: return CharValidation.Integer;
                    case ContentType.DecimalNumber: return CharValidation.Decimal;
                    case ContentType.Alphanumeric: return CharValidation.Alphanumeric;
                    case ContentType.Name: return CharValidation.Name;
                    case ContentType.EmailAddress: return CharValidation.EmailAddress;
                    default: return CharValidation.None;
                }
            }
        }

        private void SetText(string value, bool sendCallback)
        {
            if (text == value) return;
            // Newlines and tabs are always stripped; the engine strips them only for single-line
            // fields, and this stub has no multi-line mode.
            m_Text = InputValidation.Apply(Validation, m_CharacterLimit, (value ?? "").Replace("\n", "").Replace("\t", ""));
            m_SelectionAnchor = Mathf.Min(m_SelectionAnchor, m_Text.Length);
            m_SelectionFocus = Mathf.Min(m_SelectionFocus, m_Text.Length);
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        public void ForceLabelUpdate()
        {
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text;
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
                EventSystem.current.SetSelectedGameObject(gameObject);
            // Activation happens at once here; the engine only flags it and activates in its next
            // LateUpdate, and refuses when there is no text component with a font.
            if (m_AllowInput) return;
            m_AllowInput = true;
            m_SelectionAnchor = 0;
            m_SelectionFocus = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            if (IsInteractable()) m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        // Typing by the host: each accepted character replaces the selection and raises onValueChanged; then Enter
        // ends the edit.
        internal void Type(string typed)
        {
            if (!IsActive() || !IsInteractable()) return;
            ActivateInputField();
            if (!m_AllowInput) return;
            if (!m_ReadOnly)
            {
                foreach (char ch in typed)
                {
                    if (ch == '\n' || ch == '\r' || ch == '\0') continue;
                    string value = m_Text;
                    if (!InputValidation.Insert(Validation, m_CharacterLimit, ref value, ref m_SelectionAnchor, ref m_SelectionFocus, ch)) continue;
                    m_Text = value;
                    m_OnValueChanged.Invoke(m_Text);
                    UpdateLabel();
                }
            }
            // Ends the edit after every call, Enter or not; in the engine the field stays focused
            // after plain typing.
            DeactivateInputField();
        }
    }
}
