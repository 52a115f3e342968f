/// <summary>
/// Animation choices: Default is -1, so LeftToRight is 0 and None is 7.
/// </summary>
public enum MediaAnimationType
{
    Default = -1,
    LeftToRight,
    RightToLeft,
    TopToBottom,
    BottomToTop,
    Scale,
    RotateAround,
    Fall,
    None
}
