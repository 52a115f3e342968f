/*
 * Flags for visibility levels: ALL is 0, and HIGH (12) has the same bits as LOW (4) and MEDIUM (8)
 * combined.
 */
using System;

[Flags]
[Serializable]
public enum FixedPointVisibility
{
    ALL,
    LOW = 4,
    MEDIUM = 8,
    HIGH = 12
}
