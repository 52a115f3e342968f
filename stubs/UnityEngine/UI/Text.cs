// Stand-in for the Unity engine's legacy Text (UnityEngine.UI): the string, font size and alignment. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private int m_FontSize = 14;
        [TextArea(3, 10)] [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public TextAnchor alignment
        {
            set { }
        }
    }
}
