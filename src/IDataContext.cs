/// <summary>
/// Accepts a context object of type M, which must have a parameterless constructor.
/// </summary>
public interface IDataContext<M> where M:new()
{
    void SetContext(M data);
}
