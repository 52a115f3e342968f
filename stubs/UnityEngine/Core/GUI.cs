// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUIUtility, TextEditor): nothing is drawn, so no
// GUI button is ever pressed; the clipboard (GUIUtility.systemCopyBuffer) is kept in memory.
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        int m_SelectStart, m_SelectEnd;

        public string text { get; set; } = "";

        public void SelectAll()
        {
            m_SelectStart = 0;
            m_SelectEnd = text?.Length ?? 0;
        }

        public void Copy()
        {
            var t = text ?? "";
            int start = Mathf.Clamp(m_SelectStart, 0, t.Length), end = Mathf.Clamp(m_SelectEnd, start, t.Length);
            if (end > start) GUIUtility.systemCopyBuffer = t.Substring(start, end - start);
        }
    }
}
