/// <summary>
/// Playback controls: play, pause, toggle, skip forward or back, restart and stop.
/// </summary>
public interface IVideoPlayer{
    void PlayPause();
    void Pause();
    void Play();

    void Skip();
    void SkipBack();
    void Restart();
    void Stop();
}
