/*
 * Toggle tool for lines; its OnUpdate only reads lineDrawHandler.IsDrawingLine and otherwise hands
 * left presses to the cursor tool.
 */
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.Utils;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public class LineTool : BaseSelectableTool
    {
        private readonly ILineDrawHandler lineDrawHandler;

        public LineTool(IToolbox toolbox, ResourceProvider resourceProvider, ILineDrawHandler lineDrawHandler) : base(toolbox, resourceProvider)
        {
            this.lineDrawHandler = lineDrawHandler;
        }

        public override void OnUpdate()
        {
            // While no line is being drawn, a left press on an existing object selects it through
            // CursorSelectionTool, which then switches the active tool.
            if (Input.GetMouseButtonDown(0) && !lineDrawHandler.IsDrawingLine)
            {
                Toolbox.FindTool<CursorSelectionTool>().ValidateSelection();
            }
        }

        public override string GetName()
        {
            return STR.LineTool;
        }

        protected override Sprite GetIcon()
        {
            return ResourceProvider.GetLineIcon();
        }
    }
}
