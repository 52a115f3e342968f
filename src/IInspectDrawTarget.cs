/*
 * Exposes a Content Transform and a Clear method for an inspect drawing area.
 */
using UnityEngine;

public interface IInspectDrawTarget
{
    Transform Content { get; }
    void Clear();
}
