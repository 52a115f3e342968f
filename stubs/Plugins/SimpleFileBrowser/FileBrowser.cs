// Stand-in for the UnitySimpleFileBrowser package (SimpleFileBrowser): its in-app load and save dialogs. A dialog
// takes the answer the host queued with Player.QueueDialogAnswer and calls onSuccess with the picked path; with
// none queued it is cancelled and calls onCancel. The permission is granted, as on a desktop.
using UnityEngine.StandIn;

namespace SimpleFileBrowser
{
    public class FileBrowser
    {
        public enum Permission { Granted = 1 }

        public delegate void OnSuccess(string path);

        public delegate void OnCancel();

        public class Filter
        {
            public Filter(string name, string extension)
            {
            }
        }

        public static Permission CheckPermission()
        {
            return Permission.Granted;
        }

        public static void SetFilters(bool showAllFilesFilter, params Filter[] filters)
        {
        }

        public static bool ShowLoadDialog(OnSuccess onSuccess, OnCancel onCancel, bool folderMode = false,
            string initialPath = null, string title = "Load", string loadButtonText = "Select")
        {
            return Answer(onSuccess, onCancel);
        }

        public static bool ShowSaveDialog(OnSuccess onSuccess, OnCancel onCancel, bool folderMode = false,
            string initialPath = null, string title = "Save", string saveButtonText = "Save")
        {
            return Answer(onSuccess, onCancel);
        }

        private static bool Answer(OnSuccess onSuccess, OnCancel onCancel)
        {
            string[] answer = Player.TakeDialogAnswer();
            if (answer == null || answer.Length == 0)
            {
                onCancel?.Invoke();
            }
            else
            {
                onSuccess?.Invoke(answer[0]);
            }
            return true;
        }
    }
}
