/*
 * A contract for the container that hosts tools. It exposes the transform and toggle group that
 * tools attach to, holds the active tool, finds tools by type and runs coroutines for callers.
 */
using System;
using System.Collections;
using Altevel.MetropolisConnect.Toolbox.Tools;
using Altevel.MetropolisConnect.Toolbox.View;

namespace Altevel.MetropolisConnect.Toolbox
{
    public interface IToolbox
    {
        UnityEngine.Transform ToolContent { get; }
        ITool ActiveTool { get; set; }
        UnityEngine.UI.ToggleGroup ToggleGroup { get; }
        T FindTool<T>() where T : ITool;
        ITool FindTool( Type type );

        void BeginCoroutine( IEnumerator coroutine );
    }
}
