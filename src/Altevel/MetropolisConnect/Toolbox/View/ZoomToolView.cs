/*
 * Tool view exposing separate zoom-in and zoom-out Button references.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Altevel.MetropolisConnect.Toolbox.View
{
    public class ZoomToolView : ToolView
    {
        public Button ZoomInButton;
        public Button ZoomOutButton;
    }
}
