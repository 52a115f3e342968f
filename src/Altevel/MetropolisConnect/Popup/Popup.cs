/*
 * Fluent builder for short on-screen messages. New gives each Popup its own PopupData and
 * PopupProperties, chained calls fill in title, icon, colors and time, and Pop hands both objects
 * to PopupManager. The static Pop overloads are shortcuts over the same chain, and Kill asks
 * PopupManager to remove the active popup. A later call in a chain overwrites what an earlier one
 * set, so the order of calls matters.
 */
using System;
using UnityEngine;
using Altevel.MetropolisConnect.Popup;


namespace Altevel.MetropolisConnect.Popup
{
    /// <summary>
    /// Serializable so Unity can store it in serialized fields; Icon stays null when no sprite is
    /// given.
    /// </summary>
    [Serializable]
    public class PopupData
    {
        public string Title;
        public Sprite Icon;

        public PopupData()
        {

        }

        public PopupData(string title)
        {
            this.Title = title;
            Icon = null;
        }

        public PopupData(string title, Sprite icon)
        {
            this.Title = title;
            this.Icon = icon;
        }
    }
    
    public class Popup
    {
        private PopupData _data;
        private PopupProperties _properties;

        /// <summary>
        /// Private so every instance comes from New, which guarantees that _data and _properties
        /// are both non-null.
        /// </summary>
        private Popup()
        {

        }

        public static Popup New()
        {
            return new Popup { _data = new PopupData(), _properties = new PopupProperties()};
        }

        /// <summary>
        /// Example: Pop("Saved") shows white text with the default time of 3.
        /// </summary>
        public static void Pop(string text, float time = 3f)
        {
            New().Text(text).Time(time).Pop();
        }

        public static void Pop(string text, Color background, float time = 3f)
        {
            New().Text(text).Background(background).Time(time).Pop();
        }

        public Popup Text(string text)
        {
            // Resets the text color to white, so calling this after Color replaces the text color
            // that Color set.
            return Text(text, UnityEngine.Color.white);
        }

        public Popup Text(string text, Color color)
        {
            _properties.TextColor = color;
            _data.Title = text;
            return this;
        }

        public Popup Icon(Sprite sprite, bool loadingIcon = false)
        {
            // Resets the icon color to white and, unless loadingIcon is passed, sets the loading
            // flag to false.
            return Icon(sprite, UnityEngine.Color.white, loadingIcon);
        }

        public Popup Icon(Sprite sprite, Color color, bool loadingIcon = false)
        {
            _data.Icon = sprite;
            _properties.IconColor = color;
            _properties.IconIsLoading = loadingIcon;
            return this;
        }

        public Popup Background(Color backgroundColor)
        {
            _properties.BackgroundColor = backgroundColor;
            return this;
        }

        private Popup Text(Color textColor)
        {
            _properties.TextColor = textColor;
            return this;
        }

        private Popup Icon(Color iconColor)
        {
            _properties.IconColor = iconColor;
            return this;
        }

        /// <summary>
        /// Uses the private color-only overloads, so a title and sprite that are already set are
        /// kept.
        /// </summary>
        public Popup Color(Color textColor, Color iconColor, Color backgroundColor)
        {
            return Text(textColor)
                .Background(backgroundColor)
                .Icon(iconColor);
        }

        public Popup Time(float time)
        {
            _properties.Time = time;
            return this;
        }

        private Popup Loading()
        {
            _properties.IconIsLoading = true;
            return this;
        }

        public Popup Infinity()
        {
            // Stores -1 in place of a duration; PopupManager.Pop receives it like any other Time
            // value.
            _properties.Time = -1;
            return this;
        }

        public void Pop()
        {
            PopupManager.Pop(_data, _properties);
        }

        public static void Kill()
        {
            PopupManager.ForceKillActivePopup();
        }

        public static Color WarningColor = new Color(0.850000f, 0.75f, 0.15f);
        public static Color ErrorColor = new Color(1f, 0.16f, 0.2f);
        public static Color SuccessColor = new Color(0.41f, 1f, 0.63f);
    }
    
    
}
