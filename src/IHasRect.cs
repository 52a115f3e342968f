/*
 * Exposes a Unity Rect describing the implementer's area.
 */
using UnityEngine;

public interface IHasRect
{
    Rect GetRect();
}
