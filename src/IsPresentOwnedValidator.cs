/// <summary>
/// Valid when the linked presentation box's data marks it as owned.
/// </summary>
public class IsPresentOwnedValidator : ContextItemValidator
{
	public PresentBox PresentationBox;

	public override bool IsValid()
	{
		return PresentationBox.PresentData.IsOwned;
	}
}
