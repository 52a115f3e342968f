/*
 * Failure codes that an encoder reports. They cover an unsupported spec and start failures for
 * video, audio, live, preview, screenshot and muxing. They also cover encode, screenshot, muxing,
 * camera and microphone errors, an invalid stream URI and a capture that is already running.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum EncoderErrorCode
    {
        UNSUPPORTED_SPEC,
        VOD_FAILED_TO_START,
        AUD_FAILED_TO_START,
        LIVE_FAILED_TO_START,
        PREVIEW_FAILED_TO_START,
        SCREENSHOT_FAILED_TO_START,
        INVALID_STREAM_URI,
        TEXTURE_ENCODE_FAILED,
        SCREENSHOT_FAILED,
        CAPTURE_ALREADY_IN_PROGRESS,
        MUXING_FAILED_TO_START,
        MUXING_FAILED,
        CAMERA_SET_FAILED,
        MIC_DEVICE_NOT_FOUND
    }
}
