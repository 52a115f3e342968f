/*
 * Vertical-layout toolbox category whose only distinct behavior is its title, taken from STR.Load
 * and written onto the category view's label.
 */
using Altevel.MetropolisConnect.Toolbox.Utils;


namespace Altevel.MetropolisConnect.Toolbox.Category
{
    public class LoadCategory : BaseVerticalCategory
    {
        public LoadCategory(ResourceProvider resourceProvider) : base(resourceProvider)
        {
        }

        public override string GetName()
        {
            return STR.Load;
        }
    }
}
