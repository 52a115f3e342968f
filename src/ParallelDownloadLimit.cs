/*
 * Serializable LOW, MEDIUM and HIGH levels for a parallel download limit.
 */
using System;

[Serializable]
public enum ParallelDownloadLimit
{
    LOW,
    MEDIUM,
    HIGH
}
