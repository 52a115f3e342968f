/*
 * Serializable settings for one texture: two rotation angles, a scale ratio and the texture
 * itself, with ToString giving the three numbers.
 */
using System;
using UnityEngine;

namespace Altevel.MetropolisConnect.GroupPin.Data
{
    [Serializable]
    public class GroupTextureData
    {
        public float PresenterAngle;
        public float Angle;
        public float ScaleRatio;
        public Texture Texture;

        public override string ToString()
        {
            return $"{{angle:{Angle},scale:{ScaleRatio},pAngle:{PresenterAngle}/}}";
        }
    }
}
