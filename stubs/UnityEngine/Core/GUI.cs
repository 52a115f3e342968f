// Stand-in for the Unity engine's immediate-mode GUI (GUI, TextEditor): nothing is drawn, so no
// GUI button is ever pressed; nothing reads the clipboard, so a copy keeps nothing.
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;
    }

    public class TextEditor
    {
        public string text { get; set; } = "";

        public void SelectAll() { }

        public void Copy() { }
    }
}
