/*
 * Media animation kinds. Default is -1, so LeftToRight is 0 and None is 7.
 */
namespace Version.Version1
{
    public enum MediaAnimationType { Default = -1,LeftToRight,RightToLeft,TopToBottom,BottomToTop,Scale,RotateAround,Fall, None }
}
