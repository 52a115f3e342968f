/*
 * Serializable record for one chart piece: an id, label, numeric value and display color.
 */
using System;
using UnityEngine;

namespace Chart.Scripts.DataModels
{
    [Serializable]
    public class PieceModel
    {
        public int Id;
        public string Name;
        public double Value;
        public Color Color;
    }
}
