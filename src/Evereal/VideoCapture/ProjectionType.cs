/*
 * The projection layout for output: none, equirectangular or cubemap.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum ProjectionType
    {
        NONE,
        EQUIRECT,
        CUBEMAP
    }
}
