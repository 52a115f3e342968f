/// <summary>
/// Lets a context item report whether it is currently valid.
/// </summary>
public interface IContextItemValidator
{
    bool IsValid();
}
