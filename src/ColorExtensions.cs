using UnityEngine;

public static class ColorExtensions
{
    /// <summary>
    /// The same colour with the given alpha; fully opaque by default.
    /// </summary>
    public static Color Alpha(this Color color, float alpha = 1f)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    public static Color SetAlpha(this Color color, float alpha)
    {
        return color.Alpha(alpha);
    }

    /// <summary>
    /// Raises the alpha to min when it is below it; a higher alpha is kept.
    /// </summary>
    public static Color MinAlpha(this Color color, float min)
    {
        return color.a < min ? color.Alpha(min) : color;
    }

    /// <summary>
    /// Moves each channel a fifth of the way towards white; the alpha is kept.
    /// </summary>
    public static Color Lighter(this Color color)
    {
        const float amount = 0.2f;
        return new Color(color.r + (1f - color.r) * amount, color.g + (1f - color.g) * amount, color.b + (1f - color.b) * amount, color.a);
    }
}
