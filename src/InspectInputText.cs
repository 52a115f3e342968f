/// <summary>
/// A titled one-line input. It works as InspectTextBox does and has its own prefab, found by exact
/// type; Background is the field's frame, which callers tint.
/// </summary>
public class InspectInputText : InspectTextBox
{
}
