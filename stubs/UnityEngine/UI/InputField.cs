// Stand-in for the Unity engine: the legacy UI InputField, and the typing rules shared with TMP_InputField
// (character validation, character limit, backspace, Enter). The caret stays at the end of the text;
// on focus the whole text is selected, so the first typed character replaces it, as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
    internal enum Validation { None, Digit, Integer, Decimal, Alphanumeric, Name, EmailAddress }

    internal static class TextEdit
    {
        const string EmailSpecials = "!#$%&'*+-/=?^_`{|}~";

        internal enum Result { None, Changed, Submit }

        /// <summary>Applies one typed character to text: '\b' deletes, Enter submits a field that does not take
        /// newlines, other characters are validated and kept within the limit. A selected-all text is replaced.</summary>
        internal static Result Type(ref string text, char ch, Validation v, int limit, bool newlines, ref bool selectAll)
        {
            text = text ?? "";
            if (ch == '\b')
            {
                string before = text;
                if (selectAll) text = "";
                else if (text.Length > 0) text = text.Substring(0, text.Length - 1);
                selectAll = false;
                return text != before ? Result.Changed : Result.None;
            }
            char c = ch == '\r' ? '\n' : ch;
            if (c == '\n' && !newlines) return Result.Submit;
            if (c != '\n' && (c < ' ' || c == 127)) return Result.None;
            string basis = selectAll ? "" : text;
            c = Validate(basis, c, v);
            if (c == '\0' || (limit > 0 && basis.Length >= limit)) return Result.None;
            text = basis + c;
            selectAll = false;
            return Result.Changed;
        }

        static char Validate(string text, char c, Validation v)
        {
            int pos = text.Length;
            char last = pos > 0 ? text[pos - 1] : ' ';
            switch (v)
            {
                case Validation.None: return c;
                case Validation.Digit: return c >= '0' && c <= '9' ? c : '\0';
                case Validation.Integer:
                case Validation.Decimal:
                    if (c >= '0' && c <= '9') return c;
                    if (c == '-' && pos == 0) return c;
                    if ((c == '.' || c == ',') && v == Validation.Decimal && text.IndexOf('.') < 0 && text.IndexOf(',') < 0) return c;
                    return '\0';
                case Validation.Alphanumeric:
                    return c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || c >= '0' && c <= '9' ? c : '\0';
                case Validation.Name:
                    if (char.IsLetter(c))
                    {
                        if (char.IsLower(c) && (pos == 0 || last == ' ')) return char.ToUpper(c);
                        if (char.IsUpper(c) && pos > 0 && last != ' ' && last != '\'') return char.ToLower(c);
                        return c;
                    }
                    if (c == '\'') return last != ' ' && last != '\'' && text.IndexOf('\'') < 0 && pos > 0 ? c : '\0';
                    if (c == ' ') return pos > 0 && last != ' ' && last != '\'' ? c : '\0';
                    return '\0';
                case Validation.EmailAddress:
                    if (c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || c >= '0' && c <= '9') return c;
                    if (c == '@' && text.IndexOf('@') < 0) return c;
                    if (EmailSpecials.IndexOf(c) >= 0) return c;
                    if (c == '.' && pos > 0 && last != '.' && last != '@') return c;
                    return '\0';
            }
            return c;
        }
    }

    public class InputField : Selectable, IPointerClickHandler, ITextInput
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] InputType m_InputType;
        [SerializeField] CharacterValidation m_CharacterValidation;
        [SerializeField] LineType m_LineType;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] bool m_Focused, m_SelectAll;

        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit); } }
        public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
        public char asteriskChar { get => m_AsteriskChar; set { m_AsteriskChar = value; UpdateLabel(); } }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public bool isFocused => m_Focused;
        /// <summary>
        /// Setting the caret is ignored here, where Unity moves the caret.
        /// </summary>
        public int caretPosition { get => m_Text.Length; set { } }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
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
                    case ContentType.Standard: case ContentType.Autocorrected: m_InputType = value == ContentType.Standard ? InputType.Standard : InputType.AutoCorrect; m_CharacterValidation = CharacterValidation.None; break;
                    case ContentType.IntegerNumber: Enforce(InputType.Standard, CharacterValidation.Integer); break;
                    case ContentType.DecimalNumber: Enforce(InputType.Standard, CharacterValidation.Decimal); break;
                    case ContentType.Alphanumeric: Enforce(InputType.Standard, CharacterValidation.Alphanumeric); break;
                    case ContentType.Name: Enforce(InputType.Standard, CharacterValidation.Name); break;
                    case ContentType.EmailAddress: Enforce(InputType.Standard, CharacterValidation.EmailAddress); break;
                    case ContentType.Password: Enforce(InputType.Password, CharacterValidation.None); break;
                    case ContentType.Pin: Enforce(InputType.Password, CharacterValidation.Integer); break;
                }
                UpdateLabel();
            }
        }
        void Enforce(InputType it, CharacterValidation cv) { m_LineType = LineType.SingleLine; m_InputType = it; m_CharacterValidation = cv; }
        public InputType inputType { get => m_InputType; set { m_InputType = value; m_ContentType = ContentType.Custom; UpdateLabel(); } }
        public CharacterValidation characterValidation { get => m_CharacterValidation; set { m_CharacterValidation = value; m_ContentType = ContentType.Custom; } }
        public LineType lineType { get => m_LineType; set { m_LineType = value; if (m_ContentType != ContentType.Standard && m_ContentType != ContentType.Autocorrected) m_ContentType = ContentType.Custom; } }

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

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            var es = EventSystem.current;
            if (es == null) return;
            if (es.currentSelectedGameObject != gameObject && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
            ((ITextInput)this).Focus();
        }
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false; m_SelectAll = false;
            if (UIInput.focused == this) UIInput.focused = null;
            m_OnEndEdit.Invoke(m_Text);
        }
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }

        bool ITextInput.CanEdit => IsActive() && IsInteractable();
        void ITextInput.Focus()
        {
            if (m_Focused) return;
            UIInput.SetFocus(this);
            m_Focused = true; m_SelectAll = true;
        }
        void ITextInput.EndEdit() => DeactivateInputField();
        void ITextInput.TypeText(string s)
        {
            if (!m_Focused || m_ReadOnly) return;
            var v = (Validation)Enum.Parse(typeof(Validation), m_CharacterValidation.ToString());
            foreach (char ch in s)
            {
                if (!m_Focused) return;
                string t = m_Text;
                var r = TextEdit.Type(ref t, ch, v, m_CharacterLimit, m_LineType == LineType.MultiLineNewline, ref m_SelectAll);
                if (r == TextEdit.Result.Changed) SetText(t, true);
                else if (r == TextEdit.Result.Submit) { DeactivateInputField(); return; }
            }
        }
    }
}
