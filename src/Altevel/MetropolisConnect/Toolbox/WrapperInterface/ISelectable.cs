/*
 * A contract for any object that becomes selected when Select is called.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.WrapperInterface
{
    public interface ISelectable
    {
        void Select();

    }
}
