/*
 * Grid-layout category that uses the inherited GridCategoryView and takes its title from
 * STR.Select; tool registration and everything else are inherited.
 */
using Altevel.MetropolisConnect.Toolbox.Utils;

namespace Altevel.MetropolisConnect.Toolbox.Category
{
    public class SelectionCategory : BaseCategory
    {
        public SelectionCategory(ResourceProvider resourceProvider) : base(resourceProvider)
        {
        }

        public override string GetName()
        {
            return STR.Select;
        }
    }
}
