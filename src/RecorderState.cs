/// <summary>
/// Recorder states: no record, a record exists, playing, or recording.
/// </summary>
public enum RecorderState {
  NoRecord,
  RecordExist,
  Playing,
  Recording
}
