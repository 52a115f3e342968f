/// <summary>
/// Valid only while the file wizard reports that a user is logged in.
/// </summary>
public class IsLoggedInValidator : ContextItemValidator
{
	public override bool IsValid()
	{
		return FileWizard.IsLoggedIn;
	}
}
