// Stand-in for the Unity engine's download handlers: DownloadHandlerBuffer keeps the response
// bytes; DownloadHandlerTexture decodes them into a Texture2D, DownloadHandlerAudioClip a WAV into
// an AudioClip. Decoding happens on the main thread, when the content is first asked for.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private byte[] received;

        public byte[] data => received;

        public string text => received == null ? string.Empty : Encoding.UTF8.GetString(received);

        internal void Complete(byte[] bytes)
        {
            received = bytes;
        }

        public void Dispose() { }

        internal static T GetCheckedDownloader<T>(UnityWebRequest www) where T : DownloadHandler
        {
            if (www == null) throw new ArgumentNullException(nameof(www));
            var handler = www.downloadHandler as T;
            if (handler == null) throw new InvalidOperationException("Can't get " + typeof(T).Name + " from a request without one");
            if (!www.isDone) throw new InvalidOperationException("Cannot get content from an unfinished UnityWebRequest object");
            if (www.result == UnityWebRequest.Result.ProtocolError) throw new InvalidOperationException(www.error);
            return handler;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D decoded;

        // A body that is no image gives the engine's 8x8 placeholder.
        public Texture2D texture
        {
            get
            {
                if (decoded == null && data != null)
                {
                    decoded = new Texture2D(2, 2);
                    decoded.LoadImage(data);
                }
                return decoded;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerTexture>(www).texture;
        }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        private AudioClip decoded;
        private readonly string url;

        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            this.url = url;
        }

        // Only WAV (PCM 8/16/24/32-bit, or 32-bit float) is read; other data gives null.
        public AudioClip audioClip
        {
            get
            {
                if (decoded == null && data != null) decoded = AudioClip.FromWav(data, System.IO.Path.GetFileNameWithoutExtension(new Uri(url).LocalPath));
                return decoded;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerAudioClip>(www).audioClip;
        }
    }
}
