// Stand-in for TextMeshPro's text components (TMP_Text, TextMeshProUGUI, TextMeshPro) and TMP_TextInfo.
// Plain text holders: nothing is drawn; textInfo counts the characters (rich-text tags left out) and
// words of the text, and setting a new text fires TMPro_EventManager.TEXT_CHANGED_EVENT.
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string m_text = "";
        TMP_TextInfo m_textInfo;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (value == null) value = "";
                if (m_text == value) return;
                m_text = value;
                ForceMeshUpdate();
                // The event fires as soon as the text is set, where TextMeshPro raises it when it
                // next builds the mesh.
                TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
            }
        }

        public float fontSize { get; set; } = 36f;

        public int maxVisibleCharacters { get; set; } = 99999;

        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null) ForceMeshUpdate();
                return m_textInfo;
            }
        }

        // Recounts textInfo from the text.
        public void ForceMeshUpdate()
        {
            if (m_textInfo == null) m_textInfo = new TMP_TextInfo();
            m_textInfo.Count(m_text);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public struct TMP_WordInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public int characterCount;
    }

    public class TMP_TextInfo
    {
        static readonly Regex Tags = new Regex("<[^<>]*>");
        static readonly Regex Words = new Regex(@"[\p{L}\p{N}'-]+");

        public int characterCount;
        public int wordCount;
        public TMP_WordInfo[] wordInfo = new TMP_WordInfo[0];

        internal void Count(string text)
        {
            string plain = Tags.Replace(text, "");
            characterCount = plain.Length;
            var matches = Words.Matches(plain);
            wordCount = matches.Count;
            wordInfo = new TMP_WordInfo[wordCount];
            for (int i = 0; i < wordCount; i++)
            {
                var m = matches[i];
                wordInfo[i] = new TMP_WordInfo { firstCharacterIndex = m.Index, lastCharacterIndex = m.Index + m.Length - 1, characterCount = m.Length };
            }
        }
    }
}
