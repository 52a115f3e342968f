/*
 * A contract for prompting the user for text; the entered string goes to the output callback.
 */
using System;
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.Utils
{
    public interface IMessageController
    {
        void InputMessageBox( string title, string defaultText, Action<string> output );
    }

}
