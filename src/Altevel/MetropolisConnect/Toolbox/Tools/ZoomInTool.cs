/*
 * Tool shown as a pair of buttons that forward zoom-in and zoom-out requests to the injected
 * IZoomController; it keeps no state beyond its two injected services.
 */
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.Utils;
using Altevel.MetropolisConnect.Toolbox.View;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public class ZoomInTool : ITool
    {
        protected readonly ResourceProvider ResourceProvider;
        protected readonly IZoomController ZoomHandler;

        public ZoomInTool(ResourceProvider resourceProvider, IZoomController zoomHandler)
        {
            ResourceProvider = resourceProvider;
            ZoomHandler = zoomHandler;
        }

        public void OnUpdate()
        {
            throw new System.NotImplementedException();
        }

        public void OnStart()
        {
        }

        public string GetName()
        {
            return "Yaklaştır";
        }

        public ToolView GetView()
        {
            // Not cached: each call instantiates a new ZoomToolView and adds new button listeners,
            // so calling it twice gives two independent views.
            ZoomToolView toolView = ResourceProvider.GetView<ZoomToolView>("ZoomToolView");
            toolView.ZoomInButton.onClick.AddListener(ZoomIn);
            toolView.ZoomOutButton.onClick.AddListener(ZoomOut);
            return toolView;
        }

        private void ZoomOut()
        {
            ZoomHandler.ZoomOut();
        }

        private void ZoomIn()
        {
            ZoomHandler.ZoomIn();
        }
    }
}
