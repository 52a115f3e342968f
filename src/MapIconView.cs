/*
 * Shows a given sprite in the image of one map icon view.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapIconView : MonoBehaviour
{
    public Image ImageComponent;

    public void SetContext(Sprite sprite)
    {
        ImageComponent.sprite = sprite;
    }
}
