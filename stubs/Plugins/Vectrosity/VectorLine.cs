// Stand-in for Vectrosity's VectorLine: a screen-space line kept as its points, colour and widths; nothing is
// drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public List<Vector2> points2;
        private readonly Color color;
        public bool smoothWidth;

        // One width for each point, read from the first point to the last.
        private readonly List<float> widths = new List<float>();

        private VectorLine(List<Vector2> points, Color color)
        {
            points2 = points;
            this.color = color;
        }

        // Makes a line through the given points.
        public static VectorLine SetLine(Color color, params Vector2[] points)
        {
            return new VectorLine(new List<Vector2>(points), color);
        }

        public void SetWidth(float width, int index)
        {
            while (widths.Count <= index) widths.Add(1f);
            widths[index] = width;
        }

        // The real package renders the line from points2 here; the stand-in draws nothing.
        public void Draw()
        {
        }

        public static void Destroy(ref VectorLine line)
        {
            line = null;
        }
    }
}
