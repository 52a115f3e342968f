/*
 * Subclass of ToolView that adds one public Button field, ClickButton.
 */
using UnityEngine.UI;
using Altevel.MetropolisConnect.Toolbox.View;

public class ClickToolView : ToolView
{
    public Button ClickButton;
}
