/// <summary>
/// Valid whenever the scene list currently has an active scene selected.
/// </summary>
public class HasActiveSceneValidator : ContextItemValidator
{
	public override bool IsValid()
	{
		return SceneListView.ActiveScene != null;
	}
}
