/// <summary>
/// Maps each of the eight media animation types to its localized STR label for use as display text.
/// None gets a label of its own rather than an empty string, and any other value throws
/// ArgumentOutOfRangeException.
/// </summary>
public class MediaAnimationTypeTranslator
{
    public static string GetName(MediaAnimationType type)
    {
        switch (type)
        {
            case MediaAnimationType.LeftToRight:
                return STR.LeftToRight;
            case MediaAnimationType.RightToLeft:
                return STR.RightToLeft;
            case MediaAnimationType.TopToBottom:
                return STR.TopToBottom;
            case MediaAnimationType.BottomToTop:
                return STR.BottomToTop;
            case MediaAnimationType.Scale:
                return STR.ScaleIn;
            case MediaAnimationType.RotateAround:
                return STR.Turn;
            case MediaAnimationType.Fall:
                return STR.Fall;
            case MediaAnimationType.None:
                return STR.None;    
            default:
                throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}
