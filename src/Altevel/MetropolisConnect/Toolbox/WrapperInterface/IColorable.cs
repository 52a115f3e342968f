/*
 * A contract for objects whose color can be both read and set.
 */
using Altevel.MetropolisConnect.Toolbox.Tools;

using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.WrapperInterface
{
    public interface IColorable
    {
        void SetColor( Color color );
        Color GetColor();
    }
}
