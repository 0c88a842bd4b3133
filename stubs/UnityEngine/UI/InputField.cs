// Stand-in for Unity's InputField: the text a user types (set by the headless player's `type`),
// onValueChanged when it changes, onEndEdit when editing ends, focus, and the content settings as
// data. The label shows the text (masked for passwords) and the placeholder only when it is empty.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        public enum InputType
        {
            Standard,
            AutoCorrect,
            Password
        }

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected Text m_TextComponent;
        [SerializeField]
        protected Graphic m_Placeholder;
        [SerializeField]
        protected string m_Text = string.Empty;

        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private bool _isFocused;

        public ContentType contentType = ContentType.Standard;
        public InputType inputType = InputType.Standard;
        public LineType lineType = LineType.SingleLine;
        public int characterLimit;
        public char asteriskChar = '*';
        public int caretPosition;
        public int selectionAnchorPosition;
        public int selectionFocusPosition;

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set
            {
                m_Placeholder = value;
                UpdateLabel();
            }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public bool isFocused
        {
            get { return _isFocused; }
        }

        public bool multiLine
        {
            get { return lineType != LineType.SingleLine; }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        /// <summary>
        /// The content type filters no characters here. Unity's text setter also runs each
        /// character through the content type's validation, so letters set on an IntegerNumber
        /// field are dropped in Unity but kept in this stub.
        /// </summary>
        private void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (!multiLine)
            {
                value = value.Replace("\n", string.Empty).Replace("\r", string.Empty);
            }
            if (characterLimit > 0 && value.Length > characterLimit)
            {
                value = value.Substring(0, characterLimit);
            }
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            caretPosition = selectionAnchorPosition = selectionFocusPosition = m_Text.Length;
            UpdateLabel();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>
        /// What the label shows: the text, or asterisks for a password.
        /// </summary>
        public string displayedText
        {
            get
            {
                bool isPassword = contentType == ContentType.Password || contentType == ContentType.Pin && inputType == InputType.Password || inputType == InputType.Password;
                return isPassword ? new string(asteriskChar, m_Text.Length) : m_Text;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            _isFocused = false;
            base.OnDisable();
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = displayedText;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }

        /// <summary>
        /// Focus is taken at once here. Unity only marks the field and takes focus in its next
        /// LateUpdate, so in Unity isFocused is still false right after this call.
        /// </summary>
        public void ActivateInputField()
        {
            if (m_TextComponent == null || !IsActive() || !IsInteractable())
            {
                return;
            }
            _isFocused = true;
            Select();
        }

        /// <summary>
        /// Ends editing; onEndEdit gets the text when the field was focused.
        /// </summary>
        public void DeactivateInputField()
        {
            if (!_isFocused)
            {
                return;
            }
            _isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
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
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            ActivateInputField();
        }
    }
}
