// Stand-in for TextMesh Pro (namespace TMPro): text, input fields and dropdowns, kept as data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public float fontSize = 36;
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        string[] Lines => (m_text ?? "").Split('\n');
        /// <summary>
        /// Size is estimated from characters rather than measured. Width is the longest line's
        /// length times half the font size, and height is the line count times 1.2 font sizes.
        /// TextMesh Pro measures the font's glyphs instead.
        /// </summary>
        public float preferredWidth => Lines.Max(l => l.Length) * fontSize * 0.5f;
        public float preferredHeight => m_text.Length == 0 ? 0 : Lines.Length * fontSize * 1.2f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable, IPointerClickHandler, IUpdateSelectedHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onSubmit = new SubmitEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SelectionEvent onSelect = new SelectionEvent();
        public SelectionEvent onDeselect = new SelectionEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public TMP_Text textComponent;
        [SerializeField] string m_Text = "";

        /// <summary>As in TextMesh Pro, the text component shows the text followed by a zero-width space.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                bool changed = value != m_Text;
                m_Text = value;
                if (textComponent != null) textComponent.text = value + "\u200B";
                if (changed) onValueChanged.Invoke(value);
            }
        }
        bool Selected => EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;

        void Awake() { if (textComponent != null) textComponent.text = m_Text + "\u200B"; }
        /// <summary>The event system hands the selected field the keys before the scripts' Updates run.</summary>
        public void OnUpdateSelected(BaseEventData eventData)
        {
            // Only Return is handled, and typed characters never reach the text, unlike TextMesh
            // Pro, where the selected field edits its text from the keyboard.
            if (selectedFrame < Time.frameCount && Input.GetKeyDown(KeyCode.Return)) { onSubmit.Invoke(m_Text); onEndEdit.Invoke(m_Text); }
        }
        public virtual void OnPointerClick(PointerEventData eventData) { }
        int selectedFrame = -1;
        public override void OnSelect(BaseEventData eventData) { selectedFrame = Time.frameCount; onSelect.Invoke(m_Text); }
        public override void OnDeselect(BaseEventData eventData) { onEndEdit.Invoke(m_Text); onDeselect.Invoke(m_Text); }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public TMP_Text captionText;
        [SerializeField] int m_Value;
        public int value
        {
            get => m_Value;
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void AddOptions(List<string> items) { options.AddRange(items.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void AddOptions(List<OptionData> items) { options.AddRange(items); RefreshShownValue(); }
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
        }
    }
}
