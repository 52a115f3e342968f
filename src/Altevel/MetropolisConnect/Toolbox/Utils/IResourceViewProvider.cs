/*
 * Looks up a view by its resource name and returns it as the requested BaseView subtype.
 */
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.View;

namespace Altevel.MetropolisConnect.Toolbox.Utils
{
    public interface IResourceViewProvider
    {
        T GetView<T>( string resourceName ) where T : BaseView;
    }
}
