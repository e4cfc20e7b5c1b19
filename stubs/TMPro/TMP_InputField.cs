// Stand-in for TextMeshPro's TMP_InputField: holds its text and the validate-input hook; there is no typing here.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public string text { get; set; } = "";

        public OnValidateInput onValidateInput { get; set; }
    }
}
