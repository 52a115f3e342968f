using UnityEngine.UI;

/// <summary>
/// Container that lays its children out in a grid of equal cells.
/// </summary>
public class InspectGridLayout : InspectContainer
{
    private GridLayoutGroup gridLayout;

    public GridLayoutGroup GridLayout
    {
        get
        {
            // Looked up lazily on the Container, like LayoutGroup.
            if (gridLayout == null)
            {
                gridLayout = Container.GetComponent<GridLayoutGroup>();
            }
            return gridLayout;
        }
    }
}
