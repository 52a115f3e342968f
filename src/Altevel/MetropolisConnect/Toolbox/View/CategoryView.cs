/*
 * Holds a title label and a Transform for holding tool views.
 */
using UnityEngine;
using TMPro;

namespace Altevel.MetropolisConnect.Toolbox.View
{
    public class CategoryView : BaseView
    {
        public TMP_Text TitleLabel;
        public Transform ToolContent;
    }
}
