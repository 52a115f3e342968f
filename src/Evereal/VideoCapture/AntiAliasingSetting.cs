/*
 * Anti-aliasing sample counts 1, 2, 4 and 8, prefixed with an underscore so they are valid
 * identifiers. The stored ordinal runs from 0 to 3 and is not the count.
 */
using System;

namespace Evereal.VideoCapture
{
    [Serializable]
    public enum AntiAliasingSetting
    {
        _1,
        _2,
        _4,
        _8
    }
}
