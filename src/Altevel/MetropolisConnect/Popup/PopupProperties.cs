/*
 * Holds the colors, loading-icon flag and display time for one popup. The parameterless
 * constructor and DefaultProperties take their colors from the static defaults, with a Time of 2
 * seconds.
 */
using System;
using UnityEngine;

namespace Altevel.MetropolisConnect.Popup
{
    [Serializable]
    public class PopupProperties
    {
        /// <summary>
        /// These are static and writable, so changing them affects every PopupProperties built
        /// afterwards.
        /// </summary>
        public static Color DefaultTextColor       = Color.white;
        public static Color DefaultIconColor       = Color.white;
        public static Color DefaultBackgroundColor = new Color(0.26f, 0.26f, 0.26f);

        public static PopupProperties DefaultProperties
        {
            // Returns a new instance on each read, so a caller can change it without affecting
            // other popups.
            get { return new PopupProperties(DefaultTextColor, DefaultIconColor, DefaultBackgroundColor); }
        }

        public Color TextColor;
        public Color IconColor;
        public Color BackgroundColor;
        public bool  IconIsLoading;
        public float Time;

        public PopupProperties()
        {
            TextColor       = DefaultTextColor;
            IconColor       = DefaultIconColor;
            BackgroundColor = DefaultBackgroundColor;
            Time            = 2f;
        }

        public PopupProperties(Color textColor, Color iconColor, Color backgroundColor, float time = 2f, bool iconIsLoading = false)
        {
            TextColor       = textColor;
            IconColor       = iconColor;
            BackgroundColor = backgroundColor;
            IconIsLoading   = iconIsLoading;
            Time            = time;
        }
    }
}
