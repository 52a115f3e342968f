/*
 * Error codes that a capture can report: a start failure, a capture or screenshot that is already
 * running, or a missing or invalid camera, input texture, FFmpeg or stream URI.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum CaptureErrorCode
    {
        FFMPEG_NOT_FOUND,
        VIDEO_AUDIO_MUX_START_FAILED,
        CAPTURE_CAMERA_NOT_FOUND,
        CAPTURE_ALREADY_IN_PROGRESS,
        VIDEO_CAPTURE_START_FAILED,
        AUDIO_CAPTURE_START_FAILED,
        INPUT_TEXTURE_NOT_FOUND,
        SCREENSHOT_START_FAILED,
        SCREENSHOT_ALREADY_IN_PROGRESS,
        INVALID_STREAM_URI,
        SEQUENCE_ENCODE_START_FAILED
    }
}
