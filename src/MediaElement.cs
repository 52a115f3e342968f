/*
 * Base for media box views: subclasses fill themselves from box data, and Dispose does nothing
 * unless overridden.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class MediaElement : MonoBehaviour, IMediaBoxDataElement
{
    public Button OverlayButton;
    public abstract void SetContext(MediaBoxData data);
    public virtual void Dispose() { }
}
