/*
 * Base for toolbar tools that act on a single button press: GetView instantiates a ClickToolView,
 * sets its icon and wires the button to the subclass's OnClick.
 */
using System;
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.View;
using Altevel.MetropolisConnect.Toolbox.Utils;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public abstract class ClickToolBase : ITool
    {
        protected readonly ResourceProvider ResourceProvider;

        public abstract void OnStart();

        public abstract Sprite GetIcon();

        public abstract string GetName();

        protected abstract void OnClick();

        protected ClickToolBase(ResourceProvider resourceProvider)
        {
            ResourceProvider = resourceProvider;
        }

        public void OnUpdate()
        {
            throw new NotImplementedException();
        }

        public ToolView GetView()
        {
            // Not cached: each call creates a new view and adds a fresh OnClick listener to it.
            ClickToolView toolView = ResourceProvider.GetView<ClickToolView>(nameof(ClickToolView));
            toolView.IconImage.sprite = GetIcon();
            toolView.ClickButton.onClick.AddListener(OnClick);
            return toolView;
        }
    }
}
