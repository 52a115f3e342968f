/// <summary>
/// Receives a MediaBoxData object as its context through SetContext.
/// </summary>
public interface IMediaBoxDataElement
{
    void SetContext(MediaBoxData data);
}
