/*
 * Spacer that sets its LayoutElement's preferred height or width.
 */
using TMPro;
using UnityEngine;

public class InspectSpacer : InspectElement
{
    public void SetHeight(float space)
    {
        LayoutElement.preferredHeight = space;
    }

    public void SetWidth(float space)
    {
        LayoutElement.preferredWidth = space;
    }
}
