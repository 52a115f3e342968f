/*
 * Base for toolbar tools shown as a toggle. GetView builds the toggle once, joins it to the
 * toolbox's ToggleGroup and routes its value changes to Select and Deselect, which write
 * Toolbox.ActiveTool. Subclasses supply the name, the icon and the per-frame OnUpdate.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Altevel.MetropolisConnect.Toolbox.View;
using Altevel.MetropolisConnect.Toolbox.Utils;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public abstract class BaseSelectableTool : ITool
    {
        protected readonly ResourceProvider ResourceProvider;
        protected readonly IToolbox Toolbox;

        protected SelectableToolView View;

        protected BaseSelectableTool(IToolbox toolbox, ResourceProvider resourceProvider)
        {
            Toolbox = toolbox;
            ResourceProvider = resourceProvider;
        }

        public virtual void OnStart()
        {
        }

        public virtual ToolView GetView()
        {
            // Created once and cached; later calls return the same view, so the listener is added
            // only once.
            if (View == null)
            {
                View = ResourceProvider.GetView<SelectableToolView>(nameof(SelectableToolView));
                // Relies on the prefab's second child carrying a YardimMesaji component; mesaj and
                // english both receive the same name.
                View.transform.GetChild(1).GetComponent<YardimMesaji>().mesaj = GetName();
                View.transform.GetChild(1).GetComponent<YardimMesaji>().english = GetName();
                View.Toggle.group = Toolbox.ToggleGroup;
                View.IconImage.sprite = GetIcon();
                View.Toggle.onValueChanged.AddListener(ViewOnToggleValueChanged);
            }

            return View;
        }

        public void Select()
        {
            // Returns early when this tool is already active, so a repeated call or toggle event
            // does nothing. View must exist before Select or Deselect runs, which means GetView
            // has to be called first.
            if (Toolbox.ActiveTool == this) 
                return;
            
            View.Toggle.isOn = true;
            Toolbox.ActiveTool = this;
        }

        public void Deselect()
        {
            View.Toggle.isOn = false;
            Toolbox.ActiveTool = this;
        }

        private void ViewOnToggleValueChanged(bool value)
        {
            if (value)
            {
                Select();
            }
            else
            {
                Deselect();
            }
        }

        public abstract void OnUpdate();

        public abstract string GetName();

        protected abstract Sprite GetIcon();
    }
}
