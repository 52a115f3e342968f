/*
 * The lifecycle states of a capture: ready, started, stopped and pending.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum CaptureStatus
    {
        READY,
        STARTED,
        STOPPED,
        PENDING
    }
}
