/*
 * Vertical-layout toolbox category whose only distinct behavior is its title, taken from STR.Map
 * and written onto the category view's label.
 */
using Altevel.MetropolisConnect.Toolbox.Utils;

namespace Altevel.MetropolisConnect.Toolbox.Category
{
    public class MapCategory : BaseVerticalCategory
    {
        public MapCategory(ResourceProvider resourceProvider) : base(resourceProvider)
        {
        }

        public override string GetName()
        {
            return STR.Map;
        }
    }
}
