// Stand-in for Vectrosity's VectorLine: a screen-space line kept as its points; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public List<Vector2> points2;
        public bool smoothWidth;

        private VectorLine(List<Vector2> points)
        {
            points2 = points;
        }

        // Makes a line through the given points.
        public static VectorLine SetLine(Color color, params Vector2[] points)
        {
            return new VectorLine(new List<Vector2>(points));
        }

        public void SetWidth(float width, int index)
        {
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
