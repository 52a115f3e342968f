/// <summary>
/// Turns settings enum values into display text, and for download limits and image resolutions also
/// into the values they select. Labels come from STR, except the mouse-mode texts, which are
/// hard-coded. The numbers are read through Tools.GetInitConfig() on every call, so GetName and
/// GetValue report the same config entry for a given option. Each switch lists the cases it accepts
/// and throws ArgumentOutOfRangeException for anything else, including integers cast to an
/// undefined enum value.
/// </summary>
public static class PresentModeTranslator
{
    public static string GetName(PresentMode type)
    {
        switch (type)
        {
            case PresentMode.FULL_SCREEN:
                return STR.FullScreen;
            case PresentMode.NORMAL:
                return STR.Default;
            case PresentMode.Record:
                return STR.Record;
             default:
                throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}

public static class MouseModeTranslator
{
    public static string GetName(MouseMode type)
    {
        switch (type)
        {
            case MouseMode.RIGHT_HANDED:
                // Mouse-mode labels are fixed Turkish strings, not STR entries, so they stay the
                // same whatever STR returns for other labels.
                return "Sağlak";
            case MouseMode.LEFT_HANDED:
                return "Solak";
            default:
                throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}

public static class ParallelDownloadLimitTranslator
{
    public static string GetName(ParallelDownloadLimit type)
    {
        switch (type)
        {
            case ParallelDownloadLimit.LOW:
                // The label shows the configured limit in parentheses with no space before it. If
                // ParallelDownloadLimit_Low were 2, the result would be the STR.Low text followed
                // by "(2)".
                return STR.Low +"("+Tools.GetInitConfig().ParallelDownloadLimit_Low+")";
            case ParallelDownloadLimit.MEDIUM:
                return STR.Medium +"("+Tools.GetInitConfig().ParallelDownloadLimit_Normal+")";
            case ParallelDownloadLimit.HIGH:
                return STR.High +"("+Tools.GetInitConfig().ParallelDownloadLimit_High+")";
            default:
                throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
    /// <summary>
    /// Extension method that returns the same config field GetName shows for the option, so the
    /// number in the label matches the value returned here.
    /// </summary>
    public static int GetValue(this ParallelDownloadLimit type)
    {
        switch (type)
        {
            case ParallelDownloadLimit.LOW:
                return Tools.GetInitConfig().ParallelDownloadLimit_Low;
            case ParallelDownloadLimit.MEDIUM:
                return Tools.GetInitConfig().ParallelDownloadLimit_Normal;
            case ParallelDownloadLimit.HIGH:
                return Tools.GetInitConfig().ParallelDownloadLimit_High;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}

public static class ImageResolutionTranslator
{
    public static string GetName(ImageResolutionDefinition type)
    {
        switch (type)
        {
            case ImageResolutionDefinition.Low:
                // The ImageResolution in parentheses is formatted by its ToString. A Low entry of
                // 1280 by 720 gives the STR.Low text followed by "(1280x720)".
                return STR.Low +"("+Tools.GetInitConfig().ResolutionLow+")";
            case ImageResolutionDefinition.Normal:
                return STR.Medium +"("+ Tools.GetInitConfig().ResolutionNormal+")";
            case ImageResolutionDefinition.High:
                return STR.High +"("+ Tools.GetInitConfig().ResolutionHigh+")";
            default:
                throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
    public static ImageResolution GetValue(this ImageResolutionDefinition type)
    {
        switch (type)
        {
            case ImageResolutionDefinition.Low:
                return Tools.GetInitConfig().ResolutionLow;
            case ImageResolutionDefinition.Normal:
                return Tools.GetInitConfig().ResolutionNormal;
            case ImageResolutionDefinition.High:
                return Tools.GetInitConfig().ResolutionHigh;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}
