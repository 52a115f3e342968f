/*
 * Serializable mouse handedness setting, where RIGHT_HANDED is 0 and so the default.
 */
using System;

[Serializable]
public enum MouseMode
{
    RIGHT_HANDED,
    LEFT_HANDED
}
