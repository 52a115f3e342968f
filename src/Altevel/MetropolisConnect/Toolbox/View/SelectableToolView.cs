/*
 * Tool view that adds a Toggle alongside the inherited icon image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Altevel.MetropolisConnect.Toolbox.View
{
    public class SelectableToolView : ToolView
    {
        public Toggle Toggle;
    }
}
