/*
 * Passes when the clipboard holds linkable content: a SceneData with a non-zero Id, or otherwise a
 * GroupData with at least one linkable scene.
 */
using Single;

public class ClipboardCanPasteLinkedDataValidator : ContextItemValidator
{
    public override bool IsValid()
    {
        // Scene data is checked first, so it decides the result whenever it can be pasted.
        if (Clipboard.CanPaste(typeof(SceneData)))
        {
            var sceneData = Clipboard.Paste<SceneData>();
            return sceneData != null && sceneData.Id != 0;
        }
        
        if (Clipboard.CanPaste(typeof(GroupData)))
        {
            var sceneData = Clipboard.Paste<GroupData>();
            return sceneData != null && sceneData.HasAnyLinkableScene();
        }

        return false;
    }
}
