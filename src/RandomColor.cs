using UnityEngine;

/// <summary>
/// A bright colour of random hue with the given alpha; it converts to Color wherever one is
/// expected.
/// </summary>
public class RandomColor
{
    private readonly Color color;

    public RandomColor(float alpha)
    {
        color = Color.HSVToRGB(Random.Range(0f, 1f), 0.75f, 0.9f).Alpha(alpha);
    }

    public static implicit operator Color(RandomColor randomColor)
    {
        return randomColor.color;
    }
}
