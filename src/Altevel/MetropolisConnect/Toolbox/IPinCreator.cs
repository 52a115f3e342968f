/*
 * A contract for placing a pin at the cursor, paired with a query that reports whether a pin can
 * be placed there now.
 */
using UnityEngine;
using UnityEngine.Events;
using Altevel.MetropolisConnect.Toolbox.View;
using Altevel.MetropolisConnect.Toolbox.Tools;

namespace Altevel.MetropolisConnect.Toolbox
{
    public interface IPinCreator
    {
        void DrawPinAtCursorPosition();
        bool CanDrawPinAtCursorPosition();
    }
}
