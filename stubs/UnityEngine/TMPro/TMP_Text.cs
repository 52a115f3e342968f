// Stand-in for TextMesh Pro's TMP_Text: the text and its settings (colour, size and auto-size range, alignment,
// font, style, margins). Nothing is drawn. With no glyph metrics here, the preferred size follows a plain model:
// every character advances half the font size, a line is 1.2 font sizes high, plus the margins.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] [TextArea(5, 10)] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36;
        [SerializeField] protected float m_fontSizeMax;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected Vector4 m_margin = new Vector4(0, 0, 0, 0);

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public TMP_FontAsset font { set { } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public float fontSizeMin { set { } }
        public float fontSizeMax { get { return m_fontSizeMax; } set { m_fontSizeMax = value; } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
        public virtual Vector4 margin { get { return m_margin; } set { m_margin = value; } }
        public virtual bool autoSizeTextContainer { set { } }

        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines()) longest = Mathf.Max(longest, line.Length);
                return longest * m_fontSize * 0.5f + m_margin.x + m_margin.z;
            }
        }

        public virtual float preferredHeight
        {
            get { return Lines().Length * m_fontSize * 1.2f + m_margin.y + m_margin.w; }
        }

        private string[] Lines()
        {
            return string.IsNullOrEmpty(m_text) ? new string[0] : m_text.Split('\n');
        }
    }
}
