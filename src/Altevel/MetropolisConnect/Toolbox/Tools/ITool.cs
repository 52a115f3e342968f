/*
 * Defines a tool, which has start and per-update hooks, a name and a view. It also defines a
 * category, which has a name and a view and holds a set of tools that can be registered and
 * unregistered.
 */
using Altevel.MetropolisConnect.Toolbox.View;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public interface ITool
    {
        void OnUpdate();
        void OnStart();
        string GetName();
        ToolView GetView();
    }

    public interface IToolCategory
    {
        string GetName();
        CategoryView GetView();
        System.Collections.Generic.IEnumerable<ITool> GetTools();
        void RegisterTool( ITool tool );
        void UnregisterTool( ITool tool );
    }

}
