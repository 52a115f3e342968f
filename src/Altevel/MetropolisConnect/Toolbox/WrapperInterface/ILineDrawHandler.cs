/*
 * Exposes only whether a line is currently being drawn.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Altevel.MetropolisConnect.Toolbox.WrapperInterface
{
    public interface ILineDrawHandler
    {
        bool IsDrawingLine { get; }


    }
}
