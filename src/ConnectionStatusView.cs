/*
 * Tints two images teal while the data server connection is up and gray while it is down,
 * following change events only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionStatusView : MonoBehaviour
{
    private void OnEnable()
    {
        // Applies the current status at once, so the images are right even if no change event
        // arrives while enabled.
        StatusChanged(ConnectionStatus.DataServerConnection);
        EventManager.OnDataServerConnectionChanged += StatusChanged;
    }

    private void OnDisable()
    {
        EventManager.OnDataServerConnectionChanged -= StatusChanged;
    }

    public Image image;
    public Image InternetConntectionStatusImage;
    private void StatusChanged(bool newStatus)
    {
        image.color = newStatus ? new Color(0, 0.669f, 0.594f) : Color.gray;
        InternetConntectionStatusImage.color = image.color;
    }

}
