/*
 * Output resolution presets named width by height and prefixed with an underscore so they are
 * valid identifiers. CUSTOM is ordinal 0, so any size must be read from a preset's name, never
 * from its ordinal.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum ResolutionPreset
    {
        CUSTOM,
        _720x480,
        _1280x720,
        _1920x1080,
        _2048x1024,
        _2560x1280,
        _2560x1440,
        _3840x1920,
        _3840x2160,
        _4096x2048,
        _4096x2160,
        _7680x3840,
        _7680x4320,
        _15360x8640,
        _16384x8192
    }
}
