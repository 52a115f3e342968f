// Stand-in for the Unity engine's Screen, Resolution, Cursor and QualitySettings: a fixed window size that the
// host may change (Screen.SetResolution); cursor and quality settings are kept, nothing is shown.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;

    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        internal static int s_Width = 1920, s_Height = 1080;
        internal static bool s_FullScreen;

        public static int width => s_Width;
        public static int height => s_Height;
        public static bool fullScreen
        {
            get => s_FullScreen;
            set => s_FullScreen = value;
        }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// Always 1920 by 1080 in this stub, whatever SetResolution was given, whereas Unity
        /// reports the display's own resolution.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
        }

        internal static void Reset()
        {
            s_Width = 1920;
            s_Height = 1080;
            s_FullScreen = false;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public enum CursorMode { Auto = 0 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        /// <summary>
        /// Empty in this stub, so the cursor image never changes, whereas Unity replaces it with
        /// the given texture.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }

        internal static void Reset()
        {
            visible = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int masterTextureLimit { get; set; }

        internal static void Reset()
        {
            vSyncCount = 1;
            masterTextureLimit = 0;
        }
    }
}
