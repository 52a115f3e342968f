/// <summary>
/// Builds the display text for a fixed-point visibility level. ALL uses the STR.ShowAll label,
/// while LOW, MEDIUM and HIGH each put their own numeric enum value into the STR.Visibility format
/// string. Any other value throws ArgumentOutOfRangeException.
/// </summary>
public static class FixedPointVisibilityTranslator 
    {
        public static string GetName(FixedPointVisibility visibility)
        {
            switch (visibility)
            {
                case FixedPointVisibility.ALL:
                    return STR.ShowAll;
                case FixedPointVisibility.LOW:
                case FixedPointVisibility.MEDIUM:
                case FixedPointVisibility.HIGH:
                    return string.Format(STR.Visibility,(int)visibility);
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(visibility), visibility, null);
            }
        }
    }
