/// <summary>
/// Declares a single parameterless OnInspectDraw method for implementers.
/// </summary>
public interface INnspectable
{
    void OnInspectDraw();
}
