/*
 * Named palette of opaque colors plus a random picker over them. Each named color is parsed once
 * from an eight-digit hex string whose last two digits set alpha, so "ff" makes it fully opaque.
 * Colors gathers the twenty named entries, and GetRandom draws from that array. Static fields
 * initialize in text order, so the array must stay below the named colors.
 */
using UnityEngine;

namespace Chart.Scripts.Entities
{
    public static class ChartColors
    {
        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        /// Colors.Length - 1 (0 to 19 here). A new color is drawn on every access.
        /// </summary>
        public static Color GetRandom => Colors[Random.Range(0, Colors.Length)];

        /// <summary>
        /// Given directly as float RGBA and left out of Colors, so GetRandom never returns it.
        /// </summary>
        public static readonly Color DefaultColor = new Color(0.411f, 0.734f, 0.828f, 1f);
        public static readonly Color GreenSea = Helpers.ChartHelper.HexToColor("#16a085ff");
        public static readonly Color Aqua = Helpers.ChartHelper.HexToColor("#1abc9cff");
        public static readonly Color Emerald = Helpers.ChartHelper.HexToColor("#2ecc71ff");
        public static readonly Color Nephritis = Helpers.ChartHelper.HexToColor("#27ae60ff");
        public static readonly Color River = Helpers.ChartHelper.HexToColor("#3498dbff");
        public static readonly Color Belize = Helpers.ChartHelper.HexToColor("#2980b9ff");
        public static readonly Color Amethyst = Helpers.ChartHelper.HexToColor("#9b59b6ff");
        public static readonly Color Wisteria = Helpers.ChartHelper.HexToColor("#8e44adff");
        public static readonly Color Asphalt = Helpers.ChartHelper.HexToColor("#34495eff");
        public static readonly Color Midnight = Helpers.ChartHelper.HexToColor("#2c3e50ff");
        public static readonly Color SunFlower = Helpers.ChartHelper.HexToColor("#f1c40fff");
        public static readonly Color Orange = Helpers.ChartHelper.HexToColor("#f39c12ff");
        public static readonly Color Carrot = Helpers.ChartHelper.HexToColor("#e67e22ff");
        public static readonly Color Pumpkin = Helpers.ChartHelper.HexToColor("#d35400ff");
        public static readonly Color Alizarin = Helpers.ChartHelper.HexToColor("#e74c3cff");
        public static readonly Color Pome = Helpers.ChartHelper.HexToColor("#c0392bff");
        public static readonly Color Clouds = Helpers.ChartHelper.HexToColor("#ecf0f1ff");
        public static readonly Color Silver = Helpers.ChartHelper.HexToColor("#bdc3c7ff");
        public static readonly Color Concrete = Helpers.ChartHelper.HexToColor("#95a5a6ff");
        public static readonly Color Asbestos = Helpers.ChartHelper.HexToColor("#7f8c8dff");

        /// <summary>
        /// Built after the named fields, so it captures their parsed values; moved above them, it
        /// would hold default colors. Assigning a new array changes the pool GetRandom uses.
        /// </summary>
        public static Color[] Colors =
        {
            GreenSea,
            Aqua,
            Emerald,
            Nephritis,
            River,
            Belize,
            Amethyst,
            Wisteria,
            Asphalt,
            Midnight,
            SunFlower,
            Orange,
            Carrot,
            Pumpkin,
            Alizarin,
            Pome,
            Clouds,
            Silver,
            Concrete,
            Asbestos,
        };
    }
}
