/// <summary>
/// Marker subclass of SettingInput with no members of its own.
/// </summary>
public class ButtonInput : SettingInput
{
}
