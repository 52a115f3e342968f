/*
 * Separates recorded video-on-demand output from live streaming.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum CaptureType
    {
        VOD,
        LIVE
    }
}
