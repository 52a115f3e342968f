/*
 * Holds a single pin's placement as one Unity transformation matrix.
 */
using UnityEngine;

namespace Altevel.MetropolisConnect.GroupPin.Data
{
    public struct Pin
    {
        public Matrix4x4 TransformMatrix;
    }
}
