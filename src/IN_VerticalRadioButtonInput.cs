/// <summary>
/// Subclass of IN_RadioButtonInput with no members of its own.
/// </summary>
public class IN_VerticalRadioButtonInput : IN_RadioButtonInput
{
}
