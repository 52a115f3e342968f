/*
 * Returns width divided by height, or 1 for a null texture.
 */
using UnityEngine;

public static class TextureExtensions 
{
    public static float GetAspectRatio(this Texture texture)
    {
        if (texture == null)
            return 1f;

        return (float)texture.width / (float)texture.height;
    }
}
