/// <summary>
/// Sets and reports whether an implementer accepts interaction.
/// </summary>
public interface Interactable
{
    void SetInteractable(bool intractable);
    bool IsInteractable();
}
