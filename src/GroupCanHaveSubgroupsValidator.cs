/// <summary>
/// Valid only while the group's depth is below 3; depth 3 or more fails.
/// </summary>
public class GroupCanHaveSubgroupsValidator : ContextItemValidator
{
	public EditorGroupBox GroupBox;

	public override bool IsValid()
	{
		return GroupBox.GroupData.GroupDepth < 3;
	}
}
