/*
 * Serializable description of one chart (type, description, axis names, Y-axis division count and
 * pieces) that ChartHelper converts to and from JSON.
 */
using System;
using System.Collections.Generic;
using Chart.Scripts.Enums;

namespace Chart.Scripts.DataModels
{
    [Serializable]
    public class ChartModel
    {
        public ChartTypes ChartType;

        public string Description;

        public int YAxisPieceCount;
        public string XAxisName;
        public string YAxisName;

        public List<PieceModel> ChartPieces;
        /// <summary>
        /// Starts at 1, and keeps that value when JSON read by ChartHelper lacks this field.
        /// </summary>
        public float ColumnWidthMultiplier = 1;
    }
}
