/*
 * Passes when the clipboard can paste MediaBoxData.
 */
using Single;

public class ClipboardHasAnyMediaBoxDataValidator : ContextItemValidator
{
    public override bool IsValid()
    {
        return Clipboard.CanPaste(typeof(MediaBoxData));
    }
}
