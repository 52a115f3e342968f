/*
 * The kinds of encoder job: on-demand video, live stream or screenshot.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum EncoderCaptureType
    {
        VOD,
        LIVE,
        SCREENSHOT
    }
}
