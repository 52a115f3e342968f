/// <summary>
/// Color channels R, G, B and A, plus the HSV components Hue, Saturation and Value.
/// </summary>
public enum ColorValues
{
    R,
    G,
    B,
    A,
    Hue,
    Saturation,
    Value,
}
