using System;

[Serializable]
public enum TextAlign
{
    /// <summary>
    /// Serialized by index with Left as 0, so keep member order.
    /// </summary>
    Left,
    Center,
    Right
}
