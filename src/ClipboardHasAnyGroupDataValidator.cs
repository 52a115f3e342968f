/*
 * Passes when the clipboard can paste GroupData.
 */
using Single;

public class ClipboardHasAnyGroupDataValidator : ContextItemValidator
{
    public override bool IsValid()
    {
        return Clipboard.CanPaste(typeof(GroupData));
    }
}
