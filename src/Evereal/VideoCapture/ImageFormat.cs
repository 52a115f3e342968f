/*
 * Image encodings to choose from: PNG or JPEG.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum ImageFormat
    {
        PNG,
        JPEG
    }
}
