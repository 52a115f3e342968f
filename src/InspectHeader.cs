/// <summary>
/// A section title; its prefab is a label with a larger font, so it adds no members.
/// </summary>
public class InspectHeader : InspectLabel
{
}
