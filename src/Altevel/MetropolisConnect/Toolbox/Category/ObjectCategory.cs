/*
 * Grid-layout category that uses the inherited GridCategoryView and takes its title from
 * STR.Object; tool registration and everything else are inherited.
 */
using Altevel.MetropolisConnect.Toolbox.Utils;

namespace Altevel.MetropolisConnect.Toolbox.Category
{
    public class ObjectCategory : BaseCategory
    {
        public ObjectCategory(ResourceProvider resourceProvider) : base(resourceProvider)
        {
        }

        public override string GetName()
        {
            return STR.Object;
        }
        
    }
}
