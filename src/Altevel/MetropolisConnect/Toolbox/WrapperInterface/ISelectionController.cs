/*
 * Raises a Unity event when the selection changes and returns the list of selections that are
 * currently active.
 */
using System.Collections.Generic;
using UnityEngine.Events;
namespace Altevel.MetropolisConnect.Toolbox.WrapperInterface
{
    public interface ISelectionController
    {
        UnityEvent OnSelectionChanged
        {
            get;
        }
        List<ISelectable> GetActiveSelections();
    }
}
