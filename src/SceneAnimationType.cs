using System;

[Flags]
public enum SceneAnimationType{
    /// <summary>
    /// A Flags enum with one member, Cloud = 1. A value of 0 means no flag set.
    /// </summary>
    Cloud = 1
}

public static class SceneAnimationTypeExtensions
{
    /// <summary>
    /// The name shown on the scene's animation toggles.
    /// </summary>
    public static string ToName(this SceneAnimationType type)
    {
        return type == SceneAnimationType.Cloud ? STR.Cloud : type.ToString();
    }
}
