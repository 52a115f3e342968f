/// <summary>
/// Valid only for preview boxes whose media type is Text.
/// </summary>
public class IsTextElementValidator : ContextItemValidator
{
	public EditorMediaPreviewBox PreviewBox;

	public override bool IsValid()
	{
		return PreviewBox.MediaType == MediaType.Text;
	}
}
