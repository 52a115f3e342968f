// Stand-in for the Unity engine's Application: paths under the folder the host chose (Player.Reset), streaming
// assets in the StreamingAssets folder copied next to the program, OpenURL recorded and printed (never opened),
// Quit recorded (the host stops its loop).
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Application
    {
        internal static string s_DataFolder;

        public static string persistentDataPath => Path.Combine(DataFolder, "PersistentData");
        public static string temporaryCachePath => Path.Combine(DataFolder, "TemporaryCache");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        internal static string DataFolder
        {
            get
            {
                if (s_DataFolder == null)
                    SetDataFolder(Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId));
                return s_DataFolder;
            }
        }

        internal static void SetDataFolder(string folder)
        {
            s_DataFolder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Path.Combine(s_DataFolder, "PersistentData"));
            Directory.CreateDirectory(Path.Combine(s_DataFolder, "TemporaryCache"));
        }

        public static void OpenURL(string url)
        {
            Player.s_OpenedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            if (Player.s_QuitRequested) return;
            Player.s_QuitRequested = true;
            Console.WriteLine("Application.Quit");
            Engine.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Quit(int exitCode) => Quit();
    }
}
