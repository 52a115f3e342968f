// Stand-in for the drag-and-drop hook of B83.Win32: while installed, files dropped on the
// window (the host's Player.DropFiles) raise OnDroppedFiles with their paths and the mouse position, in window
// pixels from the top left.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace B83.Win32
{
    public delegate void DroppedFilesEvent(List<string> aPathNames, POINT aDropPoint);

    public class UnityDragAndDropHook
    {
        public event DroppedFilesEvent OnDroppedFiles;

        private bool installed;

        public void InstallHook()
        {
            if (installed) return;
            installed = true;
            Player.FilesDropped += OnFilesDropped;
        }

        public void UninstallHook()
        {
            if (!installed) return;
            installed = false;
            Player.FilesDropped -= OnFilesDropped;
        }

        private void OnFilesDropped(string[] paths)
        {
            Vector3 mouse = Input.mousePosition;
            var point = new POINT((int)mouse.x, Screen.height - (int)mouse.y);
            OnDroppedFiles?.Invoke(new List<string>(paths), point);
        }
    }
}
