using System;

[Flags]
public enum SceneAnimationType{
    /// <summary>
    /// A Flags enum with one member, Cloud = 1. A value of 0 means no flag set.
    /// </summary>
    Cloud = 1
}
