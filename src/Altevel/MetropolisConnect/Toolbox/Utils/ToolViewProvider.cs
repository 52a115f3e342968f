/*
 * ViewProvider rooted at ToolboxResources/Tool/; for example, SelectableToolView loads from
 * ToolboxResources/Tool/SelectableToolView.
 */
using Altevel.MetropolisConnect.Toolbox.View;
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.Utils
{
    public class ToolViewProvider : ViewProvider
    {
        public ToolViewProvider() : base("ToolboxResources/Tool/")
        {
        }
    }
}
