/*
 * Serializable set of named key actions, such as Left, Right and Break.
 */
using System;

[Serializable]
public enum Keys
{
    Left,
    Right,
    MediaFullScreen,
    VideoPlayPause,
    Navigation,
    Break
}
