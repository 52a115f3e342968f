/*
 * A common capture contract: a status, plus start, stop and cancel calls that each return a bool.
 */
namespace Evereal.VideoCapture
{
    public interface ICapture
    {
        CaptureStatus status { get; }
        bool StartCapture();
        bool StopCapture();
        bool CancelCapture();
    }
}
