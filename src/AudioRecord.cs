/*
 * Records, plays back and saves a narration behind a small state machine of four states.
 * Initialize stores the original file and the callback, and it can load an existing clip through
 * FileWizard.GetAudioFile, so it must run before any button is used. The button handlers and
 * Update move between states through SetState, which shows only the buttons that fit the current
 * state. On save, the clip is trimmed and encoded as 16-bit WAV into a new XFile. Close passes the
 * file and the changed flag to the callback, then destroys the window.
 */
using System;
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;

/// <summary>
/// Narration recorder window: records from the microphone, plays back, deletes, and on save writes
/// the recording as a WAV XFile. The callback gets the file and whether anything changed.
/// </summary>
public class AudioRecord : MonoBehaviour
{
    /// <summary>
    /// With a non-looping clip, this caps one take at 300 × 44100 = 13,230,000 samples per channel,
    /// after which the microphone stops by itself.
    /// </summary>
    private const int MaxRecordSeconds = 300;
    private const int Frequency = 44100;

    [SerializeField] private AudioSource AudioSource;
    [SerializeField] private GameObject RecordButton;
    [SerializeField] private GameObject StopButton;
    [SerializeField] private GameObject PlayButton;
    [SerializeField] private GameObject DeleteButton;
    [SerializeField] private TMP_Text TimeText;

    private RecorderState state = RecorderState.NoRecord;
    private XFile originalXFile;
    private Action<XFile, bool> xFileCallback;
    private AudioClip clip;
    private float recordStartTime;
    /// <summary>
    /// Only a delete or a completed non-empty recording sets this. Loading the original does not,
    /// so saving an untouched window hands back the original file.
    /// </summary>
    private bool anyChanges;

    public void Initialize(XFile original, Action<XFile, bool> callback)
    {
        originalXFile = original;
        xFileCallback = callback;
        SetState(RecorderState.NoRecord);

        // An existing narration is loaded so it can be played or replaced.
        if (original.IsValid())
        {
            // Until this load completes, the window stays in NoRecord even though a narration
            // exists.
            StartCoroutine(LoadOriginal());
        }
    }

    private IEnumerator LoadOriginal()
    {
        var clipHolder = new DataHolder<AudioClip>();
        yield return FileWizard.GetAudioFile(originalXFile, clipHolder);
        if (clipHolder.Status == OperationStatus.COMPLETED && clipHolder.Data != null)
        {
            clip = clipHolder.Data;
            SetState(RecorderState.RecordExist);
        }
        else
        {
            Tools.WarningMessage(STR.AudioReadError);
        }
    }

    public void OnClicked_Record()
    {
        if (Microphone.devices.Length == 0)
        {
            Tools.WarningMessage(STR.MicrophoneNotFound);
            return;
        }

        AudioSource.Stop();
        // A null device name selects the default microphone. A null clip means recording could not
        // start, and the state is left unchanged.
        AudioClip recording = Microphone.Start(null, false, MaxRecordSeconds, Frequency);
        if (recording == null)
        {
            Tools.WarningMessage(STR.AudioRecordError);
            return;
        }

        clip = recording;
        recordStartTime = Time.time;
        SetState(RecorderState.Recording);
    }

    public void OnClicked_Stop()
    {
        if (state == RecorderState.Recording)
        {
            StopRecording();
        }
        else if (state == RecorderState.Playing)
        {
            AudioSource.Stop();
            SetState(RecorderState.RecordExist);
        }
    }

    public void OnClicked_Play()
    {
        if (clip == null) return;

        AudioSource.clip = clip;
        AudioSource.Play();
        SetState(RecorderState.Playing);
    }

    public void OnClicked_Delete()
    {
        AudioSource.Stop();
        clip = null;
        anyChanges = true;
        SetState(RecorderState.NoRecord);
    }

    /// <summary>
    /// A deleted recording is handed back as an empty XFile; an unchanged one as the original.
    /// </summary>
    public void OnClicked_Save()
    {
        if (state == RecorderState.Recording)
        {
            StopRecording();
        }

        if (!anyChanges)
        {
            Close(originalXFile, false);
            return;
        }

        // A change that leaves no clip means the narration was deleted. The callback then gets an
        // empty XFile with changed set to true.
        if (clip == null)
        {
            Close(new XFile(), true);
            return;
        }

        try
        {
            XFile xFile = FileWizard.CreateNewXFile(FileFormat.wav);
            xFile.DataBytes = EncodeToWav(clip);
            xFile.SaveData();
            Close(xFile, true);
        }
        catch (Exception e)
        {
            // On failure the window stays open and the callback is not called, so the person can
            // retry or close.
            Debug.LogError(e);
            Tools.WarningMessage(STR.AudioSaveError);
        }
    }

    public void OnClicked_Close()
    {
        Close(originalXFile, false);
    }

    private void Close(XFile xFile, bool changed)
    {
        AudioSource.Stop();
        Microphone.End(null);
        xFileCallback?.Invoke(xFile, changed);
        // The callback runs before the window is destroyed, so it still sees a live object.
        Destroy(gameObject);
    }

    private void Update()
    {
        if (state == RecorderState.Recording)
        {
            TimeText.text = FormatTime(Time.time - recordStartTime);
            // A recording that filled its clip has stopped by itself.
            if (!Microphone.IsRecording(null))
            {
                StopRecording();
            }
        }
        else if (state == RecorderState.Playing)
        {
            TimeText.text = FormatTime(AudioSource.time);
            if (!AudioSource.isPlaying)
            {
                SetState(RecorderState.RecordExist);
            }
        }
    }

    /// <summary>
    /// The clip is cut to the part that was recorded; nothing recorded leaves no record.
    /// </summary>
    private void StopRecording()
    {
        // The position must be read before Microphone.End. A take that filled its clip has already
        // stopped and reports no position. The fallback then uses elapsed time capped at the clip
        // length: for example, 300.02 s gives 13,230,882 samples, which is capped to 13,230,000.
        int position = Microphone.IsRecording(null) ? Microphone.GetPosition(null) : 0;
        if (position <= 0)
        {
            position = Mathf.Min(clip.samples, Mathf.RoundToInt((Time.time - recordStartTime) * clip.frequency));
        }
        Microphone.End(null);

        // A take with no samples leaves no record and does not count as a change.
        if (position <= 0)
        {
            clip = null;
            SetState(RecorderState.NoRecord);
            return;
        }

        // GetData fills the buffer from offset 0, so only the first position frames are copied
        // into a new, shorter clip.
        float[] samples = new float[position * clip.channels];
        clip.GetData(samples, 0);
        AudioClip recorded = AudioClip.Create("Narration", position, clip.channels, clip.frequency, false);
        recorded.SetData(samples, 0);
        clip = recorded;
        anyChanges = true;
        SetState(RecorderState.RecordExist);
    }

    private void SetState(RecorderState newState)
    {
        state = newState;
        RecordButton.SetActive(state == RecorderState.NoRecord || state == RecorderState.RecordExist);
        StopButton.SetActive(state == RecorderState.Recording || state == RecorderState.Playing);
        PlayButton.SetActive(state == RecorderState.RecordExist);
        DeleteButton.SetActive(state == RecorderState.RecordExist);
        // Shows the clip length when a clip exists. While recording it shows zero, and Update then
        // overwrites it with the elapsed time.
        TimeText.text = FormatTime(clip != null && state != RecorderState.Recording ? clip.length : 0f);
    }

    private static string FormatTime(float seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(seconds);
        // For example, 75.4 s gives TotalMinutes 1.26 and Seconds 15, so the text is "01:15". The
        // longest take shows "05:00".
        return string.Format("{0:00}:{1:00}", (int)time.TotalMinutes, time.Seconds);
    }

    /// <summary>
    /// 16-bit PCM RIFF/WAVE with the clip's channels and frequency.
    /// </summary>
    private static byte[] EncodeToWav(AudioClip audioClip)
    {
        float[] samples = new float[audioClip.samples * audioClip.channels];
        audioClip.GetData(samples, 0);

        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            // The data chunk has two bytes per sample. For one second of mono audio at 44100 Hz,
            // that is 88200 bytes, and the RIFF size becomes 36 + 88200 = 88236.
            int dataSize = samples.Length * 2;
            writer.Write(new[] { 'R', 'I', 'F', 'F' });
            writer.Write(36 + dataSize);
            writer.Write(new[] { 'W', 'A', 'V', 'E' });
            writer.Write(new[] { 'f', 'm', 't', ' ' });
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)audioClip.channels);
            writer.Write(audioClip.frequency);
            // Byte rate is frequency × channels × 2, and block align is channels × 2. For mono
            // 44100 Hz, these are 88200 and 2.
            writer.Write(audioClip.frequency * audioClip.channels * 2);
            writer.Write((short)(audioClip.channels * 2));
            writer.Write((short)16);
            writer.Write(new[] { 'd', 'a', 't', 'a' });
            writer.Write(dataSize);
            foreach (float sample in samples)
            {
                // Each sample is clamped to [-1, 1] and scaled by 32767, so -1 becomes -32767 and
                // 0.5 becomes 16383.
                writer.Write((short)(Mathf.Clamp(sample, -1f, 1f) * short.MaxValue));
            }
            writer.Flush();
            return stream.ToArray();
        }
    }
}
