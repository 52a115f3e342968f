/*
 * Fixed layout numbers for the chart: margins, pie width and height, dotted line thickness, radii
 * for placing controls around the pie, and a minimum value used on creation. Each is a get-only
 * static property, set once and never reassigned.
 */
using UnityEngine;

namespace Chart.Scripts.Entities
{
    public class ChartConstants
    {
        public static int ChartPieceGap { get; } = 10;
        public static float StartMargin { get; } = 30;
        public static float TopMargin { get; } = 50;
        public static float EndMargin { get; } = 30;
        public static float PieHeight { get; } = 550;
        public static float PieWidth { get; } = 550;
        public static float DotLineThickness { get; } = 3;
        public static float DeleteButtonPositionRadius { get; } = 250;
        public static float ColorButtonPositionRadius { get; } = 290;
        public static float ValueInpuPositionRadius { get; } = 150;
        public static float NameInputPositionRadius { get; } = 285;
        public static float MinValueOnCreation { get; } = 10;
    }
}
