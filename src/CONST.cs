/*
 * Holds static read-only values shared across the program: one float threshold in megabytes, four
 * colors and six viewport positions.
 */
using UnityEngine;

public static class CONST
{
    public static readonly float ImportFiles_SizeWarningTotalMb = 100f;

    /// <summary>
    /// Channels are written on the 0–255 scale and divided by 255, because Unity's Color takes
    /// components from 0 to 1; for example, 132/255 is about 0.518.
    /// </summary>
    public static readonly Color Color_ConnectBlue = new Color(8f / 255, 132f / 255, 251f / 255, 255 / 255f);
    public static readonly Color Color_DefaultRed = new Color(127.5f / 255, 63.75f / 255, 63.75f / 255, 255 / 255f);
    public static readonly Color Color_DefaultGreen = new Color(63.75f / 255, 127.5f / 255, 63.75f / 255, 255 / 255f);
    public static readonly Color Color_TransparentBlack_35 = new Color(0, 0, 0, 0.35f);

    /// <summary>
    /// Viewport space runs from (0,0) at the bottom-left to (1,1) at the top-right, so 0.5 is the
    /// midpoint on an axis.
    /// </summary>
    public static readonly Vector2 Viewport_Bottom_Left = new Vector2(0, 0);
    public static readonly Vector2 Viewport_Bottom_Right = new Vector2(1, 0);
    public static readonly Vector2 Viewport_Top_Left = new Vector2(0, 1);
    public static readonly Vector2 Viewport_Top_Right = new Vector2(1, 1);
    public static readonly Vector2 Viewport_Bottom_Center = new Vector2(0.5f, 0);
    public static readonly Vector2 Viewport_Center = new Vector2(0.5f, 0.5f);
}
