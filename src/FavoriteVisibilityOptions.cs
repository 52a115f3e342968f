/*
 * Serializable favorite visibility levels: CLOSE, NORMAL and FAR.
 */
using System;

[Serializable]
public enum FavoriteVisibilityOptions
{
    CLOSE,
    NORMAL,
	FAR
}
