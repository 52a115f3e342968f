/// <summary>
/// Valid when the scene's extra data marks it as connected.
/// </summary>
public class SceneLinkedValidator : ContextItemValidator
{
	public EditorSceneBox SceneBox;

	public override bool IsValid()
	{
		return SceneBox.SceneData.ExtraData.IsConnected;
	}
}
