using UnityEngine.UI;

/// <summary>
/// Container that lays its children out in a row.
/// </summary>
public class InspectHorizontalLayout : InspectContainer
{
    public Image BackgroundImage;
    private HorizontalLayoutGroup horizontalLayout;

    public HorizontalLayoutGroup GetHorizontalLayout()
    {
        // Looked up lazily on the Container, like LayoutGroup.
        if (horizontalLayout == null)
        {
            horizontalLayout = Container.GetComponent<HorizontalLayoutGroup>();
        }
        return horizontalLayout;
    }
}
