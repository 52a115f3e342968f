// Stand-in for the Unity engine's VideoPlayer: nothing is decoded or shown. It reads the length and
// picture size from an MP4/MOV file's headers, reports prepared (or an error) on the frame after Prepare or Play,
// advances its time with game time while playing, and reports the loop point (and stops) after the
// video's length. A frame is a blank texture of the video's size.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoAudioOutputMode
    {
        AudioSource = 1,
        Direct = 2,
    }

    // What the headers of a video file tell.
    internal sealed class VideoMedia
    {
        public double length;
        public uint width;
        public uint height;
        public double frameRate;
        public ulong frameCount => (ulong)Math.Round(length * frameRate);
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        private string m_Url;
        private bool m_Preparing;
        private bool m_PlayRequested;
        private bool m_StartedSent;
        private double m_Time;
        private RenderTexture m_Texture;
        private AudioSource[] m_AudioSources = new AudioSource[1];

        // Setting another URL stops the video.
        public string url
        {
            get => m_Url;
            set { Stop(); m_Url = value; }
        }

        public RenderTexture targetTexture { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused => !isPlaying;

        private VideoMedia Media { get; set; }

        public double length => isPrepared ? Media.length : 0.0;
        public uint width => isPrepared ? Media.width : 0u;
        public uint height => isPrepared ? Media.height : 0u;
        public ulong frameCount => isPrepared ? Media.frameCount : 0ul;

        public double time
        {
            get => m_Time;
            set => m_Time = Math.Max(0.0, isPrepared ? Math.Min(value, Media.length) : value);
        }

        public long frame => isPrepared ? (long)Math.Floor(m_Time * Media.frameRate) : -1;

        // The player's own texture of the current frame, the video's size, blank.
        public Texture texture
        {
            get
            {
                if (!isPrepared) return null;
                if (m_Texture == null) m_Texture = new RenderTexture((int)Media.width, (int)Media.height, 0);
                return m_Texture;
            }
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            // The source is only stored here, nothing reads it and no sound is ever played,
            // whereas Unity sends the track's audio to that AudioSource when audioOutputMode is
            // AudioSource.
            if (trackIndex >= m_AudioSources.Length) Array.Resize(ref m_AudioSources, trackIndex + 1);
            m_AudioSources[trackIndex] = source;
        }

        public void Prepare()
        {
            if (!isPrepared) m_Preparing = true;
        }

        // Raises started on the next frame; a video that ran to its end starts again.
        public void Play()
        {
            Prepare();
            m_PlayRequested = true;
            m_StartedSent = false;
            if (!isPrepared) return;
            if (m_Time >= Media.length) m_Time = 0.0;
            isPlaying = true;
        }

        public void Pause()
        {
            Prepare();
            m_PlayRequested = false;
            isPlaying = false;
        }

        // Stops and releases the video; the next Play prepares it again.
        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
            m_Preparing = false;
            m_PlayRequested = false;
            m_StartedSent = false;
            m_Time = 0.0;
            Media = null;
            m_Texture = null;
        }

        private void Update()
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                string problem = Load();
                if (problem != null)
                {
                    m_PlayRequested = false;
                    errorReceived?.Invoke(this, problem);
                    return;
                }
                isPrepared = true;
                if (m_PlayRequested) isPlaying = true;
                return;
            }

            if (!isPlaying) return;
            if (!m_StartedSent)
            {
                m_StartedSent = true;
                started?.Invoke(this);
                return;
            }

            m_Time += Time.deltaTime;
            if (m_Time >= Media.length)
            {
                m_Time = Media.length;
                isPlaying = false;
                m_PlayRequested = false;
                m_StartedSent = false;
                loopPointReached?.Invoke(this);
            }
        }

        // Reads the file's headers; returns the error message, or null.
        private string Load()
        {
            if (string.IsNullOrEmpty(m_Url)) return "No URL set";
            string path = m_Url;
            if (Uri.TryCreate(m_Url, UriKind.Absolute, out Uri uri))
            {
                // Unity's VideoPlayer can also stream http and https URLs; in this stub any
                // absolute URL that is not a file gives this error.
                if (!uri.IsFile) return "Cannot read file: only local files can be read by this stand-in (" + m_Url + ")";
                path = uri.LocalPath;
            }
            if (!File.Exists(path)) return "Cannot read file.";
            // Only ISO-BMFF (MP4/MOV) headers are read, so a WebM file, which Unity can play,
            // gives the error below.
            Media = Mp4Header.Read(path);
            return Media == null ? "VideoPlayer cannot play url : " + m_Url : null;
        }
    }

    // Reads the duration (mvhd) and, for the first video track, the picture size (tkhd) and the
    // frame rate (sample count over the media duration, stsz and mdhd) of an ISO-BMFF (MP4/MOV) file.
    internal static class Mp4Header
    {
        private static readonly string[] Containers = { "moov", "trak", "mdia", "minf", "stbl" };

        private sealed class Track
        {
            public uint Width, Height;
            public double Duration;
            public long Samples;
        }

        public static VideoMedia Read(string path)
        {
            try
            {
                byte[] bytes = File.ReadAllBytes(path);
                var clip = new VideoMedia();
                bool hasMovie = false;
                Walk(bytes, 0, bytes.Length, clip, null, ref hasMovie);
                return hasMovie ? clip : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static void Walk(byte[] b, long start, long end, VideoMedia clip, Track track, ref bool hasMovie)
        {
            long pos = start;
            while (pos + 8 <= end)
            {
                long size = U32(b, pos);
                string type = System.Text.Encoding.ASCII.GetString(b, (int)pos + 4, 4);
                long header = 8;
                if (size == 1) { size = (long)U64(b, pos + 8); header = 16; }
                else if (size == 0) size = end - pos;
                if (size < header || pos + size > end) return;
                long body = pos + header;
                bool v1 = body < b.Length && b[body] == 1;
                if (type == "trak")
                {
                    var t = new Track();
                    Walk(b, body, pos + size, clip, t, ref hasMovie);
                    if (t.Width > 0 && clip.width == 0)
                    {
                        clip.width = t.Width;
                        clip.height = t.Height;
                        clip.frameRate = t.Duration > 0 ? t.Samples / t.Duration : 0.0;
                    }
                }
                else if (Array.IndexOf(Containers, type) >= 0)
                {
                    Walk(b, body, pos + size, clip, track, ref hasMovie);
                }
                else if (type == "mvhd")
                {
                    clip.length = Seconds(b, body, v1);
                    hasMovie = true;
                }
                else if (type == "tkhd" && track != null)
                {
                    long sizeAt = body + (v1 ? 88 : 76);
                    track.Width = (uint)(U32(b, sizeAt) >> 16);
                    track.Height = (uint)(U32(b, sizeAt + 4) >> 16);
                }
                else if (type == "mdhd" && track != null)
                {
                    track.Duration = Seconds(b, body, v1);
                }
                else if (type == "stsz" && track != null)
                {
                    track.Samples = U32(b, body + 8);
                }
                pos += size;
            }
        }

        // mvhd and mdhd: timescale, then duration in timescale units.
        private static double Seconds(byte[] b, long body, bool v1)
        {
            long timescale = U32(b, body + (v1 ? 20 : 12));
            double duration = v1 ? U64(b, body + 24) : U32(b, body + 16);
            return timescale > 0 ? duration / timescale : 0.0;
        }

        private static long U32(byte[] b, long i) => (long)b[i] << 24 | (long)b[i + 1] << 16 | (long)b[i + 2] << 8 | b[i + 3];
        private static ulong U64(byte[] b, long i) => (ulong)U32(b, i) << 32 | (ulong)U32(b, i + 4);
    }
}
