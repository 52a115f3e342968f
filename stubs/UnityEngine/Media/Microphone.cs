// Stand-in for the Unity engine's Microphone: one recording device. Start gives an AudioClip of the
// asked length that fills with silence as game time passes (nothing is captured); GetPosition is
// the sample the recording has reached.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Microphone
    {
        private sealed class Recording
        {
            public AudioClip Clip;
            public bool Loop;
            public float StartedAt;
        }

        private const string DeviceName = "Stand-in Microphone";
        private static readonly Dictionary<string, Recording> recordings = new Dictionary<string, Recording>();

        static Microphone()
        {
            StandIn.Player.Resetting += () => recordings.Clear();
        }

        public static string[] devices => new[] { DeviceName };

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            string device = string.IsNullOrEmpty(deviceName) ? DeviceName : deviceName;
            if (device != DeviceName)
            {
                Debug.LogError("Microphone device not found: " + deviceName);
                return null;
            }
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            recordings[device] = new Recording { Clip = clip, Loop = loop, StartedAt = Time.time };
            return clip;
        }

        public static void End(string deviceName)
        {
            recordings.Remove(string.IsNullOrEmpty(deviceName) ? DeviceName : deviceName);
        }

        public static bool IsRecording(string deviceName)
        {
            string device = string.IsNullOrEmpty(deviceName) ? DeviceName : deviceName;
            if (!recordings.TryGetValue(device, out var recording)) return false;
            // A recording that does not loop stops when its clip is full.
            if (!recording.Loop && Elapsed(recording) >= recording.Clip.samples)
            {
                recordings.Remove(device);
                return false;
            }
            return true;
        }

        public static int GetPosition(string deviceName)
        {
            string device = string.IsNullOrEmpty(deviceName) ? DeviceName : deviceName;
            if (!IsRecording(device)) return 0;
            var recording = recordings[device];
            return (int)(Elapsed(recording) % recording.Clip.samples);
        }

        private static long Elapsed(Recording recording)
        {
            return (long)((Time.time - recording.StartedAt) * recording.Clip.frequency);
        }
    }
}
