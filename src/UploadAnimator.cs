/*
 * Drives the upload indicator icon for one preview box's file. Init picks the starting state: the
 * indicator is hidden once the file has uploaded or on a standard account, a still red icon while
 * the upload is suspended, and a looping green fade-and-rise while it uploads. Turning enabled on
 * or off both starts or stops Update and subscribes or unsubscribes the file's completion and
 * suspension events. OnUploadResumed is public and no subscription here calls it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UploadAnimator : MonoBehaviour
{
    public Image Icon;
    public Transform IconTransform;

    public EditorMediaPreviewBox PreviewBox;

    private Color currentColor = Color.green;
    private float tweenAlpha;

    public void Init()
    {
        gameObject.SetActive(true);

        if (PreviewBox.XFile.HasUploaded || Static.IsStandart)
        {
            OnUploadCompleted();
            return;
        }

        if (PreviewBox.XFile.IsUploadingNow())
        {
            OnUploadResumed();
        }
        else
        {
            OnUploadSuspended();
        }
    }

    private void OnEnable()
    {
        PreviewBox.XFile.OnUploadCompleted += OnUploadCompleted;
        PreviewBox.XFile.OnUploadSuspended += OnUploadSuspended;

    }

    private void OnDisable()
    {
        PreviewBox.XFile.OnUploadCompleted -= OnUploadCompleted;
        PreviewBox.XFile.OnUploadSuspended -= OnUploadSuspended;
    }

    public void OnUploadCompleted()
    {
        gameObject.SetActive(false);
    }

    private void OnUploadSuspended()
    {
        // Disabling also runs OnDisable, which unsubscribes both handlers, so a completion is not
        // heard until OnUploadResumed enables the component again.
        enabled = false;
        currentColor = Color.red;
        IconTransform.localPosition = Vector2.zero;
        Icon.color = currentColor;
    }

    public void OnUploadResumed()
    {
        enabled = true;
        currentColor = Color.green;
    }

    private void Update()
    {
        // The phase wraps once per second, for example 0.9 + 0.2 = 1.1 becomes 0.1, so the cycle
        // repeats.
        tweenAlpha = (tweenAlpha + Time.deltaTime) % 1f;

        Color clr = Color.Lerp(currentColor, Color.clear, tweenAlpha);

        Icon.color = clr;

        // Over each cycle the icon rises from y = -5 to y = 15 while it fades from currentColor to
        // transparent.
        Vector2 pos = Vector2.Lerp(Vector2.down * 5, Vector2.up * 15, tweenAlpha);
        IconTransform.localPosition = pos;
    }
}
