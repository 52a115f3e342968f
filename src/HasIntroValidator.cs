/// <summary>
/// Always reports invalid, regardless of the presentation box it is given.
/// </summary>
public class HasIntroValidator : ContextItemValidator
{
	public PresentBox sunumKutusu;

	public override bool IsValid()
	{
		return false;
	}
}
