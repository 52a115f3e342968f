using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a scene's narration. A new request replaces the one playing; null or an empty file stops
/// playback.
/// </summary>
public class AudioPlayer : SingletonBase<AudioPlayer>
{
    [SerializeField] private AudioSource AudioSource;

    private int requestCount;

    public void RequestPlayback(XFile audioXFile)
    {
        // A load still running for an earlier request is dropped when it finishes.
        requestCount++;
        AudioSource.Stop();
        AudioSource.clip = null;

        if (audioXFile.IsValid())
        {
            StartCoroutine(Playback(audioXFile, requestCount));
        }
    }

    private IEnumerator Playback(XFile audioXFile, int request)
    {
        var clipHolder = new DataHolder<AudioClip>();
        yield return FileWizard.GetAudioFile(audioXFile, clipHolder);

        if (request != requestCount || clipHolder.Status != OperationStatus.COMPLETED || clipHolder.Data == null)
        {
            yield break;
        }

        AudioSource.clip = clipHolder.Data;
        AudioSource.Play();
    }
}
