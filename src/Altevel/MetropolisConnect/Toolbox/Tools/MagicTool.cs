/*
 * Toggle tool with a name and an icon but an empty OnUpdate, so activating it changes only the
 * toggle state and Toolbox.ActiveTool.
 */
using Altevel.MetropolisConnect.Toolbox.Utils;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public class MagicTool : BaseSelectableTool
    {
        public MagicTool(IToolbox toolbox, ResourceProvider resourceProvider) : base(toolbox, resourceProvider)
        {
        }

        public override string GetName()
        {
            return STR.SmartTool;
        }

        protected override UnityEngine.Sprite GetIcon()
        {
            return ResourceProvider.GetMagicPointerIcon();
        }

        public override void OnUpdate()
        {
        }
    }
}
