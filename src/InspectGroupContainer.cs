/// <summary>
/// Adds no members; a distinct type so the editor finds its framed group prefab by exact type.
/// </summary>
public class InspectGroupContainer : InspectContainer
{
}
