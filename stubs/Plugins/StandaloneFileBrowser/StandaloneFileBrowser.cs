// Stand-in for the UnityStandaloneFileBrowser package (SFB): the operating system's open, folder and save panels.
// A panel returns the answer the host queued with Player.QueueDialogAnswer, as the person would have picked it;
// with none queued the panel is cancelled (an empty array, or an empty path for the save panel).
using UnityEngine.StandIn;

namespace SFB
{
    public struct ExtensionFilter
    {
        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
        }
    }

    public class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            return Pick(multiselect);
        }

        public static string[] OpenFolderPanel(string title, string directory, bool multiselect)
        {
            return Pick(multiselect);
        }

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            string[] answer = Player.TakeDialogAnswer();
            return answer != null && answer.Length > 0 ? answer[0] : "";
        }

        private static string[] Pick(bool multiselect)
        {
            string[] answer = Player.TakeDialogAnswer();
            if (answer == null) return new string[0];
            if (!multiselect && answer.Length > 1) return new[] { answer[0] };
            return answer;
        }
    }
}
