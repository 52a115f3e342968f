// Stand-in for the Unity engine's ScreenCapture: nothing is drawn, so a capture of the screen is a
// blank (opaque black) Screen.width x Screen.height image.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture()
        {
            var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();
            return texture;
        }
    }
}
