/*
 * Passes when the clipboard can paste SceneData.
 */
using Single;

public class ClipboardHasAnySceneDataValidator : ContextItemValidator
{
    public override bool IsValid()
    {
        return Clipboard.CanPaste(typeof(SceneData));
    }
}
