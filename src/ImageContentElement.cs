/*
 * Adds an Image to the inherited description element; SetSprite sets the sprite it shows.
 */
using UnityEngine;
using UnityEngine.UI;
public class ImageContentElement : MediaContentBase
{
    [SerializeField]
    Image ImageComponent;

    public void SetSprite(Sprite sprite)
    {
        ImageComponent.sprite = sprite;
    }
}
