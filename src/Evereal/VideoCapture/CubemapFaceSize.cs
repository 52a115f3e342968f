/*
 * Cubemap face edge sizes in pixels; the ordinal 0 to 2 is not the size.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum CubemapFaceSize
    {
        _512,
        _1024,
        _2048
    }
}
