// Stand-in for Evereal Video Capture's VideoCapture (Evereal.VideoCapture): the screen recorder. StartCapture
// moves READY to STARTED; StopCapture moves STARTED to STOPPED (encoding), which becomes PENDING (muxing) on the
// next frame and READY on the one after; CancelCapture goes back to READY. No frames are recorded.
using UnityEngine;

namespace Evereal.VideoCapture
{
    public class VideoCapture : MonoBehaviour, ICapture
    {
        public CaptureStatus status { get; private set; }

        public bool StartCapture()
        {
            if (status != CaptureStatus.READY) return false;
            status = CaptureStatus.STARTED;
            return true;
        }

        public bool StopCapture()
        {
            if (status != CaptureStatus.STARTED) return false;
            status = CaptureStatus.STOPPED;
            return true;
        }

        public bool CancelCapture()
        {
            if (status != CaptureStatus.STARTED) return false;
            status = CaptureStatus.READY;
            return true;
        }

        private void Update()
        {
            if (status == CaptureStatus.PENDING)
            {
                status = CaptureStatus.READY;
            }
            else if (status == CaptureStatus.STOPPED)
            {
                status = CaptureStatus.PENDING;
            }
        }
    }
}
