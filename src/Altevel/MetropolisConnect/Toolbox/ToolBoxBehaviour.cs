/*
 * Builds the toolbox UI at Start and tracks the active tool. Start creates two resource providers,
 * one for category views and one for tool views. LoadCategories then builds four fixed categories
 * with their tools, and CreateToolBox parents each category view under this transform and each
 * tool view under its category's ToolContent, recording each tool for FindTool. Update forwards
 * every frame to the active tool's OnUpdate.
 */
using System.Collections.Generic;
using Single;
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.Category;
using Altevel.MetropolisConnect.Toolbox.Tools;
using Altevel.MetropolisConnect.Toolbox.Utils;
using UnityEngine.UI;

namespace Altevel.MetropolisConnect.Toolbox
{
    public class ToolBoxBehaviour : MonoBehaviour, IToolbox
    {
        private ITool activeTool;
        /// <summary>
        /// Setting null or the tool already active is ignored, so the active tool cannot be cleared
        /// through this property.
        /// </summary>
        public ITool ActiveTool
        {
            set
            {
                if (value != null && activeTool != value)
                {
                    activeTool = value;
                }
            }
            get { return activeTool; }
        }

        public Transform ToolContent => transform;

        [SerializeField]
        private ToggleGroup ToolboxGeneralToggleGroup;
        public ToggleGroup ToggleGroup => ToolboxGeneralToggleGroup;

        [SerializeField]
        private GostergeSecimModulu gostergeSecimModulu;

        private List<IToolCategory> cachedCategories;

        protected ResourceProvider CategoryResourceProvider;
        protected ResourceProvider ToolResourceProvider;

        /// <summary>
        /// Returns the first tool assignable to T, including subclasses and interface matches, or
        /// default when none matches; it finds nothing until Start has run.
        /// </summary>
        public T FindTool<T>() where T : ITool
        {
            foreach (var item in initializedTools)
            {
                if (item is T)
                {
                    return (T)item;
                }
            }

            return default(T);
        }
        
        /// <summary>
        /// Unlike the generic overload, this matches the exact runtime type only.
        /// </summary>
        public ITool FindTool(System.Type type)
        {
            foreach (var item in initializedTools)
            {
                if (item.GetType() == type)
                {
                    return item;
                }
            }

            return null;
        }

        public void BeginCoroutine(System.Collections.IEnumerator coroutine)
        {
            StartCoroutine(coroutine);
        }

        void Start()
        {
            global::Tools tools = global::Tools.Instance;
            ToolbarGeneralResourceIconProvider runtimeResourceIconProvider = RuntimeAssets.Instance.ToolbarResourceIconProvider;
            // Both providers must exist before LoadCategories, which passes them to every category
            // and tool.
            CategoryResourceProvider = new ResourceProvider(tools, new CategoryViewProvider(), runtimeResourceIconProvider);
            ToolResourceProvider = new ResourceProvider(tools, new ToolViewProvider(), runtimeResourceIconProvider);

            CreateToolBox();
            // Runs after all tool toggles exist, so a group that disallows switch-off ends up with
            // one of them on.
            ToolboxGeneralToggleGroup.EnsureValidState();
        }

        private void CreateToolBox()
        {
            foreach (var category in LoadCategories())
            {
                var categoryViewInstance = category.GetView();
                var categoryTransform = categoryViewInstance.transform;
                categoryTransform.SetParent(ToolContent, false);

                foreach (var tool in category.GetTools())
                {
                    var toolView = tool.GetView();
                    toolView.transform.SetParent(categoryViewInstance.ToolContent, false);
                    initializedTools.Add(tool);
                }
            }
        }

        private List<ITool> initializedTools = new List<ITool>();

        /// <summary>
        /// The result is cached after the first call, so category and tool objects are created
        /// once, and their order here is the order their views are added.
        /// </summary>
        private IEnumerable<IToolCategory> LoadCategories()
        {
            if (cachedCategories != null)
            {
                return cachedCategories;
            }

            cachedCategories = new List<IToolCategory>();

            var selectionCategory = new SelectionCategory(CategoryResourceProvider);
            selectionCategory.RegisterTool(new MagicTool(this, ToolResourceProvider));
            selectionCategory.RegisterTool(new CursorSelectionTool(this, ToolResourceProvider, SingletonBase<EditorHaritaModulu>.Instance));
            cachedCategories.Add(selectionCategory);

            var objectCategory = new ObjectCategory(CategoryResourceProvider);
            objectCategory.RegisterTool(new PinTool(this, ToolResourceProvider, SingletonBase<EditorHaritaModulu>.Instance, SingletonBase<EditorHaritaModulu>.Instance));
            objectCategory.RegisterTool(new LineTool(this, ToolResourceProvider, SingletonBase<EditorHaritaModulu>.Instance));
            objectCategory.RegisterTool(new TextTool(this, ToolResourceProvider, SingletonBase<EditorHaritaModulu>.Instance, SingletonBase<EditorHaritaModulu>.Instance));
            objectCategory.RegisterTool(new ShapeTool(this, ToolResourceProvider, SingletonBase<EditorHaritaModulu>.Instance, SingletonBase<EditorHaritaModulu>.Instance));
            cachedCategories.Add(objectCategory);

            var colorCategory = new ColorCategory(CategoryResourceProvider);
            colorCategory.RegisterTool(new ColorBucketTool(ToolResourceProvider, gostergeSecimModulu));
            cachedCategories.Add(colorCategory);

            var loadCategory = new LoadCategory(CategoryResourceProvider);
            loadCategory.RegisterTool(new KMLTool(ToolResourceProvider));
            cachedCategories.Add(loadCategory);

            return cachedCategories;
        }

        private void Update()
        {
            ActiveTool?.OnUpdate();
        }
    }
}
