/*
 * Color tool that tracks the colorable objects in the current selection and recolors them from a
 * picker. OnStart subscribes to selection changes, and each change rebuilds tempColorables and
 * shows the first colorable's color on the bucket view. Clicking the bucket opens a color picker
 * window whose changes are applied to every tracked colorable and to the view. The tool is itself
 * IColorable, so other tools read the current color through GetColor.
 */
using System.Collections.Generic;
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.Utils;
using Altevel.MetropolisConnect.Toolbox.View;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public sealed class ColorBucketTool : ITool, IColorable
    {
        public readonly ISelectionController SelectionController;
        private readonly ResourceProvider ResourceProvider;

        public ColorBucketToolView colorBucketToolView;

        /// <summary>
        /// Colorable items from the latest selection, rebuilt on every selection change.
        /// </summary>
        private readonly List<IColorable> tempColorables = new List<IColorable>();
        /// <summary>
        /// RGBA with alpha 0.5; shown on the bucket until a selection supplies a color.
        /// </summary>
        private readonly Color defaultColor = new Color(0.03f, 0.52f, 0.98f, 0.5f);
        
        public ColorBucketTool(ResourceProvider resourceProvider, ISelectionController selectionController)
        {
            SelectionController = selectionController;
            ResourceProvider = resourceProvider;
        }

        public void OnStart()
        {
            SelectionController.OnSelectionChanged.AddListener(OnSelectionChanged);
        }

        private void OnSelectionChanged()
        {
            tempColorables.Clear();
            List<ISelectable> selectables = SelectionController.GetActiveSelections();
            bool madeSelection = false;
            // Example: selections [A not colorable, B red, C green] show red on the bucket and
            // leave tempColorables as [B, C].
            for (int i = 0; i < selectables.Count; i++)
            {
                if (selectables[i] is IColorable colorable)
                {
                    if (!madeSelection)
                    {
                        madeSelection = true;
                        SetColor(colorable.GetColor());
                    }
                    tempColorables.Add(colorable);
                }
            }
        }

        public void OnUpdate()
        {
        }

        public string GetName()
        {
            return STR.ColorTool;
        }

        public ToolView GetView()
        {
            // Replaces the stored view on each call; SetColor and GetColor need this view to
            // exist, so GetView must run before any selection change or color read.
            colorBucketToolView = ResourceProvider.GetView<ColorBucketToolView>(nameof(ColorBucketToolView));
            colorBucketToolView.OnClick.AddListener(OnColorBucketClicked);
            colorBucketToolView.IconImage.sprite = GetIcon();
            colorBucketToolView.SetColor(defaultColor);
            return colorBucketToolView;
        }


        private void OnColorBucketClicked()
        {
            // Only an active scene that exists and is owned may be recolored.
            if(SceneListView.ActiveScene == null || !SceneListView.ActiveScene.IsOwned)
                return;

            Vector3 position;
            InspectWindowUtils.GetTargetLocation("ColorBucketSettings", out position);
            var inspectBigColorPicker = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow(GetName(), position, false).Add<InspectBigColorPicker>();
            inspectBigColorPicker.CurrentColor = colorBucketToolView.GetColor();
            // Each click adds a new picker window with its own listener.
            inspectBigColorPicker.onValueChanged.AddListener(OnColorBucketValueChanged);
        }

        private void OnColorBucketValueChanged(Color color)
        {
            foreach (var colorable in tempColorables)
            {
                colorable.SetColor(color);
            }
            colorBucketToolView.SetColor(color);
        }
        
        public Sprite GetIcon()
        {
            return ResourceProvider.GetColorBucketIcon();
        }

        public void SetColor(Color color)
        {
            colorBucketToolView.SetColor(color);
        }

        public Color GetColor()
        {
            return colorBucketToolView.GetColor();
        }
    }
}
