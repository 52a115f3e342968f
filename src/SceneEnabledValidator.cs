/// <summary>
/// Valid while the box's disabled indicator is not active on its own.
/// </summary>
public class SceneEnabledValidator : ContextItemValidator
{
	public EditorSceneBox SceneBox;

	public override bool IsValid()
	{
		return !SceneBox.DisabledIndicator.activeSelf;
	}
}
