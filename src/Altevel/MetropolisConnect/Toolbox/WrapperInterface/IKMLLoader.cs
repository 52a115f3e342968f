/*
 * A contract for choosing a KML source and loading it in one call.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.WrapperInterface
{
    public interface IKMLLoader
    {
        void SelectAndLoadKML();
    }
}
