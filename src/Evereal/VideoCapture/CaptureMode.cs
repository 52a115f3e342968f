/*
 * Selects regular flat capture or 360-degree capture.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum CaptureMode
    {
        REGULAR,
        _360
    }
}
