/*
 * Picks the anchor corner of the menu content from the mouse position, so the menu opens away from
 * the bottom and right edges.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextPositionAlignmentHandler : MonoBehaviour
{
    [SerializeField] private RectTransform rectTransform;

    public void SetPosition(float height)
    {
        TextAnchor anker = TextAnchor.UpperLeft;
        // Near the bottom the menu opens upward: with content height 200, a mouse y below 250
        // picks a lower anchor.
        if (Input.mousePosition.y < height + 50)
        {
            anker = TextAnchor.LowerLeft;
        }

        // Within 250 pixels of the right edge it switches to the right side; on a 1920-wide screen
        // that means x above 1670.
        if (Input.mousePosition.x > Screen.width - 250)
        {
            if (anker == TextAnchor.LowerLeft)
            {
                anker = TextAnchor.LowerRight;
            }
            else
            {
                anker = TextAnchor.UpperRight;
            }
        }
        
        rectTransform.ApplyAnchorPreset(anker, true, true);
    }
}
