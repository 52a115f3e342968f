/*
 * Passes for any scene data on the clipboard. Failing that, it passes for group data that contains
 * a subscene.
 */
using Single;

public class ClipboardHasAnySubSceneDataValidator : ContextItemValidator
{
    public override bool IsValid()
    {
        if (Clipboard.CanPaste(typeof(SceneData)))
        {
            return true;
        }

        if (Clipboard.CanPaste(typeof(GroupData)))
        {
            return Clipboard.Paste<GroupData>().HasAnySubscene();
        }
        
        return false;
    }
}
