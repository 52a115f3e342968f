/*
 * ViewProvider rooted at ToolboxResources/Category/, so GetView("GridCategoryView") loads
 * ToolboxResources/Category/GridCategoryView from Resources.
 */
using Altevel.MetropolisConnect.Toolbox.View;
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.Utils
{
    public class CategoryViewProvider : ViewProvider
    {
        public CategoryViewProvider() : base("ToolboxResources/Category/")
        {
        }
    }
}
