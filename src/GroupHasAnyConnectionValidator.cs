/// <summary>
/// Valid when the box's group reports at least one connected scene.
/// </summary>
public class GroupHasAnyConnectionValidator : ContextItemValidator
{
	public EditorGroupBox GroupBox;

	public override bool IsValid()
	{
		return GroupBox.GroupData.HasAnyConnectedScene();
	}
}
