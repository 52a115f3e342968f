/*
 * Base for window content builders: Refresh clears the window and calls the subclass's Draw to
 * rebuild it.
 */
using UnityEngine;

public abstract class InspectWindowDrawer : IInspectWindowDrawer
{
    protected readonly InspectWindow window;

    public abstract void Draw();

    protected InspectWindowDrawer(InspectWindow inspectWindow)
    {
        window = inspectWindow;
    }

    public void Refresh()
    {
        window.Clear();
        Draw();
    }

}
