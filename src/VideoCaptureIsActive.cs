/*
 * Starts screen recording in Start when Static.IsScreenRecord is set, and otherwise deactivates
 * its own object. During the capture's PENDING and STOPPED statuses it draws an on-screen button
 * with a status label.
 */
using Evereal.VideoCapture;
using UnityEngine;

public class VideoCaptureIsActive : MonoBehaviour
{
    private VideoCapture videoCapture;
    private void Start()
    {
        gameObject.SetActive(Static.IsScreenRecord);

        if (Static.IsScreenRecord)
        {
            videoCapture.StartCapture();
        }
    }

    private void Awake()
    {
        videoCapture = GetComponent<VideoCapture>();
        // Keeps the player updating while the app is in the background, so capture goes on without
        // focus.
        Application.runInBackground = true;
    }

    public void StopVideoRecord() => videoCapture.StopCapture();

    private void OnGUI()
    {
        if (videoCapture.status == CaptureStatus.PENDING)
        {
            GUI.Button(new Rect(10, Screen.height - 60, 150, 50), STR.Muxing);
        }
        else if (videoCapture.status == CaptureStatus.STOPPED)
        {
            GUI.Button(new Rect(10, Screen.height - 60, 150, 50),STR.Encoding);

        }
    }
}
