// Stand-in for the Unity engine: TMP_InputField. It takes focus when clicked or selected, takes the typed
// characters while focused (see UI/InputField.cs for the typing rules) and fires its events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IPointerClickHandler, ITextInput
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] TMP_Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] RectTransform m_TextViewport;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] InputType m_InputType;
        [SerializeField] CharacterValidation m_CharacterValidation;
        [SerializeField] LineType m_LineType;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] bool m_ReadOnly, m_OnFocusSelectAll = true, m_CustomCaretColor;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent(), m_OnSubmit = new SubmitEvent();
        [SerializeField] SelectionEvent m_OnSelect = new SelectionEvent(), m_OnDeselect = new SelectionEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] bool m_Focused, m_SelectAll;

        public TMP_Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        public RectTransform textViewport { get => m_TextViewport; set => m_TextViewport = value; }
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit); } }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public bool onFocusSelectAll { get => m_OnFocusSelectAll; set => m_OnFocusSelectAll = value; }
        public char asteriskChar { get => m_AsteriskChar; set { m_AsteriskChar = value; UpdateLabel(); } }
        public Color caretColor { get => m_CaretColor; set { m_CaretColor = value; m_CustomCaretColor = true; } }
        public bool customCaretColor { get => m_CustomCaretColor; set => m_CustomCaretColor = value; }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public bool isFocused => m_Focused;
        /// <summary>
        /// The getter always reports the end of the text and the setter ignores its value.
        /// TextMeshPro's field moves the caret.
        /// </summary>
        public int caretPosition { get => m_Text.Length; set { } }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
        public SelectionEvent onSelect { get => m_OnSelect; set => m_OnSelect = value; }
        public SelectionEvent onDeselect { get => m_OnDeselect; set => m_OnDeselect = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);

        public ContentType contentType
        {
            get => m_ContentType;
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.Standard: m_InputType = InputType.Standard; m_CharacterValidation = CharacterValidation.None; break;
                    case ContentType.Autocorrected: m_InputType = InputType.AutoCorrect; m_CharacterValidation = CharacterValidation.None; break;
                    case ContentType.IntegerNumber: Enforce(InputType.Standard, CharacterValidation.Integer); break;
                    case ContentType.DecimalNumber: Enforce(InputType.Standard, CharacterValidation.Decimal); break;
                    case ContentType.Alphanumeric: Enforce(InputType.Standard, CharacterValidation.Alphanumeric); break;
                    case ContentType.Name: Enforce(InputType.Standard, CharacterValidation.Name); break;
                    case ContentType.EmailAddress: Enforce(InputType.Standard, CharacterValidation.EmailAddress); break;
                    case ContentType.Password: Enforce(InputType.Password, CharacterValidation.None); break;
                    case ContentType.Pin: Enforce(InputType.Password, CharacterValidation.Digit); break;
                }
                UpdateLabel();
            }
        }
        void Enforce(InputType it, CharacterValidation cv) { m_LineType = LineType.SingleLine; m_InputType = it; m_CharacterValidation = cv; }
        public InputType inputType { get => m_InputType; set { if (m_InputType == value) return; m_InputType = value; m_ContentType = ContentType.Custom; UpdateLabel(); } }
        public CharacterValidation characterValidation { get => m_CharacterValidation; set { if (m_CharacterValidation == value) return; m_CharacterValidation = value; m_ContentType = ContentType.Custom; } }
        public LineType lineType { get => m_LineType; set { if (m_LineType == value) return; m_LineType = value; if (m_ContentType != ContentType.Standard && m_ContentType != ContentType.Autocorrected) m_ContentType = ContentType.Custom; } }

        void SetText(string value, bool sendCallback)
        {
            value = value ?? "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (value == m_Text) return;
            m_Text = value;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }
        public void ForceLabelUpdate() => UpdateLabel();
        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        internal override void EngineEnable() { base.EngineEnable(); UpdateLabel(); }
        internal override void EngineDisable() { DeactivateInputField(); base.EngineDisable(); }

        /// <summary>Selects the field through the event system and gives it keyboard focus.</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            var es = EventSystem.current;
            if (es == null) return;
            if (es.currentSelectedGameObject != gameObject && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
            ((ITextInput)this).Focus();
        }
        /// <summary>
        /// clearSelection is ignored in this stub.
        /// </summary>
        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_Focused) return;
            m_Focused = false; m_SelectAll = false;
            if (UIInput.focused == this) UIInput.focused = null;
            m_OnEndEdit.Invoke(m_Text);
        }
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            ActivateInputField();
        }
        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }

        bool ITextInput.CanEdit => IsActive() && IsInteractable();
        void ITextInput.Focus()
        {
            if (m_Focused) return;
            UIInput.SetFocus(this);
            m_Focused = true; m_SelectAll = m_OnFocusSelectAll;
        }
        void ITextInput.EndEdit() => DeactivateInputField();
        void ITextInput.TypeText(string s)
        {
            if (!m_Focused || m_ReadOnly) return;
            var cv = m_CharacterValidation;
            // Regex and CustomValidator accept every character in this stub. TextMeshPro applies
            // the pattern or validator.
            var v = cv == CharacterValidation.Regex || cv == CharacterValidation.CustomValidator ? Validation.None : (Validation)Enum.Parse(typeof(Validation), cv.ToString());
            foreach (char ch in s)
            {
                if (!m_Focused) return;
                string t = m_Text;
                var r = TextEdit.Type(ref t, ch, v, m_CharacterLimit, m_LineType == LineType.MultiLineNewline, ref m_SelectAll);
                if (r == TextEdit.Result.Changed) SetText(t, true);
                else if (r == TextEdit.Result.Submit) { m_OnSubmit.Invoke(m_Text); DeactivateInputField(); return; }
            }
        }
    }
}
