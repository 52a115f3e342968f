/*
 * Empty MonoBehaviour base class for the toolbox's category and tool views.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.View
{
    public class BaseView : MonoBehaviour { }
}
