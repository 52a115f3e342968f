/*
 * A generic pin placement contract, where T is the created pin data and Y holds optional
 * properties. A query reports whether placement is possible, and OnPinCreated receives the created
 * data.
 */
using Altevel.MetropolisConnect.Toolbox.Tools;

using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.WrapperInterface
{
    public interface IPinDrawHandler<T, Y>
    {
        T DrawPinAtCursorPosition();
        T DrawPinAtCursorPosition( Y properties );
        bool CanDrawPinAtCursorPosition();
        void OnPinCreated( T data );
    }
}
