// Stand-in for TextMeshPro's TMP_InputField: holds its text, the validate-input hook and the value-changed event,
// raised when the text changes; there is no typing here.
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(m_Text);
            }
        }

        public OnValidateInput onValidateInput { get; set; }

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
    }
}
