/*
 * Serializable presentation modes: FULL_SCREEN, NORMAL and Record.
 */
using System;

[Serializable]
public enum PresentMode
{
    FULL_SCREEN,
    NORMAL,
    Record
}
