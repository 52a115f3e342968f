/// <summary>
/// Maps each of the three favorite-visibility options to a localized label through STR (GetName)
/// and to a fixed integer through the GetValue extension: CLOSE 16, NORMAL 13, FAR 9, so the number
/// drops as the option moves from close to far. Any other value throws ArgumentOutOfRangeException.
/// </summary>
public static class FavoriteElementVisibilityTranslator 
{
    public static string GetName(FavoriteVisibilityOptions type)
    {
        switch (type)
        {
            case FavoriteVisibilityOptions.CLOSE:
                return STR.Close;
            case FavoriteVisibilityOptions.NORMAL:
                return STR.NormalSettigs;
            case FavoriteVisibilityOptions.FAR:
                return STR.Far;
                
            default:
                throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    public static int GetValue(this FavoriteVisibilityOptions type)
    {
        switch (type)
        {
            case FavoriteVisibilityOptions.CLOSE:
                return 16;
            case FavoriteVisibilityOptions.NORMAL:
                return 13;
            case FavoriteVisibilityOptions.FAR:
                return 9;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}
