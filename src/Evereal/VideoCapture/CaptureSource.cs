/*
 * Chooses what gets captured: a camera, the screen or a render texture.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum CaptureSource
    {
        CAMERA,
        SCREEN,
        RENDERTEXTURE
    }
}
