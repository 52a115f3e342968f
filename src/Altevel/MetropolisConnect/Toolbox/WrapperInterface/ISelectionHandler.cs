/*
 * A contract for cursor-driven selection. It finds a selectable exactly at or near the cursor
 * through an out parameter, clears selections, and checks, through boolean results, whether
 * selecting or leaving a selection is possible.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.WrapperInterface
{
    public interface ISelectionHandler
    {
        void ClearSelections();
        bool FindSelectableAtCursorPosition( out ISelectable selectable );
        bool FindSelectableAtNearCursorPosition( out ISelectable selectable );
        bool CanSelect();
        bool TryLeavingSelection();
    }
}
