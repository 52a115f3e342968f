// Stand-in for the Unity engine's AudioClip: real sample data (float, interleaved by channel) with
// its length, channel count and frequency. Nothing is played.
using System;
using System.IO;

namespace UnityEngine
{
    public enum AudioType
    {
        WAV = 20,
    }

    public sealed class AudioClip : Object
    {
        private float[] m_Data;

        private AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        /// <summary>
        /// The stream flag is ignored and every clip keeps all its samples in memory, unlike Unity,
        /// where true makes a streamed clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (channels <= 0) throw new ArgumentException("Number of channels must be greater than zero.");
            if (frequency <= 0) throw new ArgumentException("Frequency must be greater than zero.");
            if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0.");
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                m_Data = new float[lengthSamples * channels],
            };
        }

        // Fills data from offsetSamples on (wrapping round the end, as the engine does).
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length; i++) data[i] = m_Data[(start + i) % m_Data.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (offsetSamples < 0 || offsetSamples >= samples) throw new ArgumentException("AudioClip.SetData failed; invalid offsetSamples");
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length; i++) m_Data[(start + i) % m_Data.Length] = data[i];
            return true;
        }

        // Reads a RIFF/WAVE file: PCM 8, 16, 24 or 32 bits, or 32-bit float. Anything else gives null.
        internal static AudioClip FromWav(byte[] bytes, string name)
        {
            try
            {
                using (var reader = new BinaryReader(new MemoryStream(bytes)))
                {
                    if (new string(reader.ReadChars(4)) != "RIFF") return null;
                    reader.ReadInt32();
                    if (new string(reader.ReadChars(4)) != "WAVE") return null;
                    int format = 0, channelCount = 0, rate = 0, bits = 0;
                    while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                    {
                        string id = new string(reader.ReadChars(4));
                        int size = reader.ReadInt32();
                        long next = reader.BaseStream.Position + size + (size & 1);
                        if (id == "fmt ")
                        {
                            format = reader.ReadInt16();
                            channelCount = reader.ReadInt16();
                            rate = reader.ReadInt32();
                            reader.ReadInt32();
                            reader.ReadInt16();
                            bits = reader.ReadInt16();
                        }
                        else if (id == "data" && channelCount > 0)
                        {
                            int bytesPerSample = bits / 8;
                            int count = size / bytesPerSample;
                            var data = new float[count];
                            for (int i = 0; i < count; i++)
                            {
                                if (format == 3 && bits == 32) data[i] = reader.ReadSingle();
                                else if (bits == 8) data[i] = (reader.ReadByte() - 128) / 128f;
                                else if (bits == 16) data[i] = reader.ReadInt16() / 32768f;
                                else if (bits == 24) { byte[] b = reader.ReadBytes(3); data[i] = ((b[2] << 24 | b[1] << 16 | b[0] << 8) >> 8) / 8388608f; }
                                else if (bits == 32) data[i] = reader.ReadInt32() / 2147483648f;
                                else return null;
                            }
                            if (format != 1 && format != 3 && format != -2) return null;
                            var clip = Create(name, Math.Max(1, count / channelCount), channelCount, rate, false);
                            if (count > 0) clip.SetData(data, 0);
                            return clip;
                        }
                        reader.BaseStream.Position = next;
                    }
                }
            }
            catch (EndOfStreamException) { }
            return null;
        }
    }
}
