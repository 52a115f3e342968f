/*
 * Static helpers for the chart code: JSON conversion of ChartModel, a sample bar chart, hex color
 * parsing, and math that turns values into bar heights, pie angles and points on a circle. The
 * math reads static state that callers must set first. Unset, TotalValue or TotalMaxValue stays 0
 * and the double division yields infinity or NaN, not an exception.
 */
using System;
using System.Collections.Generic;
using Chart.Scripts.DataModels;
using Chart.Scripts.Entities;
using UnityEngine;

namespace Chart.Scripts.Helpers
{
    public static class ChartHelper
    {
        /// <summary>
        /// Shared static state read by the helpers below; values persist between calls until some
        /// caller overwrites them.
        /// </summary>
        public static double TotalValue { get; set; }
        public static float GraphDrawWidth { get; set; }
        public static float GraphDrawHeight { get; set; }

        public static double MaxValue { get; set; }
        public static double TotalMaxValue { get; set; }
        public static double MinValue { get; set; }
        public static double ZeroValuePosition { get; set; }

        public static bool nameInputOrValueInput;

        /// <summary>
        /// Scales by the absolute maximum, e.g. value 25, TotalMaxValue 50, height 400 gives 200.
        /// Only the divisor is made absolute, so negative values give negative heights.
        /// </summary>
        public static float NormalizedHeight(double value) => (float)((value / Math.Abs(TotalMaxValue)) * GraphDrawHeight);

        /// <summary>
        /// Adds group separators, keeps at least one integer digit and up to four decimals, e.g.
        /// 1234567.89 becomes "1,234,567.89" where the culture uses commas for groups.
        /// </summary>
        public static string SetValueTextTousandRefactor(double Value) => Value.ToString("###,##0.####", STR.CurrentCulture);

        /// <summary>
        /// Share of the total, e.g. 25 of 100 gives 0.25.
        /// </summary>
        public static float SliceRatio(double value) => (float)(value / TotalValue);

        /// <summary>
        /// Degrees, negated: 0.25 gives -90.
        /// </summary>
        public static float RatioToAngle(float ratio) => (-1f) * (360f * ratio);


        /// <summary>
        /// Overwrites a fresh model, so fields absent from the JSON keep their initial values.
        /// </summary>
        public static ChartModel CreateChartModelFromJson(string jsonString)
        {
            var chartModel = new ChartModel();
            JsonUtility.FromJsonOverwrite(jsonString, chartModel);
            return chartModel;
        }

        /// <summary>
        /// A null model returns null; FileManager.json_beautify chooses pretty printing.
        /// </summary>
        public static string CreateJsonFromChartModel(ChartModel chartModel)
        {
            return chartModel == null ? null : JsonUtility.ToJson(chartModel, FileManager.json_beautify);
        }

        /// <summary>
        /// Sample bar chart with four pieces; Id, Description and ColumnWidthMultiplier keep their
        /// defaults.
        /// </summary>
        public static ChartModel CreateChartModelTemplate()
        {
            var chartModel = new ChartModel
            {
                ChartType = Enums.ChartTypes.Bar,
                XAxisName = "Kategori",
                YAxisName = "Yüzey Suyu Sayısı",
                YAxisPieceCount = 5,
                ChartPieces = new List<PieceModel>
                {
                    new PieceModel
                    {
                        Color = ChartColors.Alizarin,
                        Name = "1. Sınıf",
                        Value = 42.4f
                    },
                    new PieceModel
                    {
                        Color = ChartColors.Amethyst,
                        Name = "2. Sınıf",
                        Value = 31.7f
                    },
                    new PieceModel
                    {
                        Color = ChartColors.Aqua,
                        Name = "3. Sınıf",
                        Value = 33
                    },
                    new PieceModel
                    {
                        Color = ChartColors.Asbestos,
                        Name = "4. Sınıf",
                        Value = 52
                    }
                }
            };

            return chartModel;
        }

        /// <summary>
        /// The angle's sign is dropped, and sine feeds x: 0 gives (0, r), 90 or -90 gives (r, 0),
        /// so points run clockwise from the top.
        /// </summary>
        public static Vector2 PositionOnCircle(float radius, float angle)
        {
            return new Vector2
            {
                x = radius * Mathf.Sin(Math.Abs(angle) * Mathf.Deg2Rad),
                y = radius * Mathf.Cos(Math.Abs(angle) * Mathf.Deg2Rad)
            };
        }

        public static T GetScript<T>(this GameObject gameObject)
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// The parse result is ignored, so a bad string returns whatever the out color holds.
        /// </summary>
        public static Color HexToColor(string hexValue)
        {
            ColorUtility.TryParseHtmlString(hexValue, out var color);
            return color;
        }

        /// <summary>
        /// Null for a root object.
        /// </summary>
        public static Transform GetParentTransform(this GameObject gameObject)
        {
            return gameObject.transform.parent;
        }

        /// <summary>
        /// New list on each call, in the same order as ChartColors.Colors, so changing it leaves
        /// that array untouched.
        /// </summary>
        public static List<Color> GetChartColors()
        {
            return new List<Color>
            {
                ChartColors.GreenSea,
                ChartColors.Aqua,
                ChartColors.Emerald,
                ChartColors.Nephritis,
                ChartColors.River,
                ChartColors.Belize,
                ChartColors.Amethyst,
                ChartColors.Wisteria,
                ChartColors.Asphalt,
                ChartColors.Midnight,
                ChartColors.SunFlower,
                ChartColors.Orange,
                ChartColors.Carrot,
                ChartColors.Pumpkin,
                ChartColors.Alizarin,
                ChartColors.Pome,
                ChartColors.Clouds,
                ChartColors.Silver,
                ChartColors.Concrete,
                ChartColors.Asbestos
            };
        }
    }
}
