/*
 * Base tool view exposing the Image used for the icon.
 */
using UnityEngine.UI;

namespace Altevel.MetropolisConnect.Toolbox.View
{
    public class ToolView : BaseView
    {
        public Image IconImage;
    }
}
