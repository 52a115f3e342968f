/*
 * Category base that differs from BaseCategory only in the prefab it loads, VerticalCategoryView
 * instead of GridCategoryView; the title is handled the same way.
 */
using Altevel.MetropolisConnect.Toolbox.Utils;
using Altevel.MetropolisConnect.Toolbox.View;
using Altevel.MetropolisConnect.Toolbox.Tools;
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.Category
{
    public abstract class BaseVerticalCategory : BaseCategory
    {
        protected BaseVerticalCategory(ResourceProvider resourceProvider) : base(resourceProvider)
        {
        }

        public override CategoryView GetView()
        {
            CategoryView categoryView = ResourceProvider.GetView<CategoryView>("VerticalCategoryView");
            categoryView.TitleLabel.text = GetName();
            return categoryView;
        }
    }

}
