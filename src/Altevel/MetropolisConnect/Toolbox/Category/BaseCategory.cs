/*
 * Base toolbox category that keeps its tools in a list and builds a grid category view titled with
 * the subclass's GetName.
 */
using System.Collections.Generic;
using Altevel.MetropolisConnect.Toolbox.Utils;
using Altevel.MetropolisConnect.Toolbox.View;
using Altevel.MetropolisConnect.Toolbox.Tools;

namespace Altevel.MetropolisConnect.Toolbox.Category
{
    public abstract class BaseCategory : IToolCategory
    {
        protected readonly ResourceProvider ResourceProvider;
        protected readonly List<ITool> tools = new List<ITool>();

        protected BaseCategory(ResourceProvider resourceProvider)
        {
            ResourceProvider = resourceProvider;
        }

        public virtual CategoryView GetView()
        {
            // Through a ViewProvider, each call instantiates a new copy of the prefab, so repeated
            // GetView calls give separate views.
            CategoryView categoryView = ResourceProvider.GetView<CategoryView>("GridCategoryView");
            categoryView.TitleLabel.text = GetName();
            return categoryView;
        }

        public void RegisterTool(ITool tool)
        {
            // OnStart runs as soon as the tool is registered, before this class requests any view
            // for it.
            tools.Add(tool);
            tool.OnStart();
        }

        public void UnregisterTool(ITool tool)
        {
            throw new System.NotImplementedException("This feature is not implemented.");
        }

        public IEnumerable<ITool> GetTools()
        {
            // Returns the live list itself, so tools registered later also appear to callers that
            // hold this enumerable.
            return tools;
        }

        public abstract string GetName();
    }
}
