/// <summary>
/// Generic source that returns a value of type T from Provide.
/// </summary>
public interface IProvider<T>
{
    T Provide();
}
