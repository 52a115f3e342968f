/*
 * A contract for stepping the view's zoom in or out.
 */
namespace Altevel.MetropolisConnect.Toolbox.WrapperInterface
{
    public interface IZoomController
    {
        void ZoomIn();
        void ZoomOut();
    }
}
