/*
 * Context-menu validator that passes only when the clipboard can paste CameraData.
 */
using Single;
using UnityEngine;

public class CanPasteCameraDataValidator : ContextItemValidator
{
    public override bool IsValid()
    {
        return Clipboard.CanPaste<CameraData>();
    }
}
