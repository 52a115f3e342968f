/*
 * Serializable dissolve direction, either Increase or Decrease.
 */
using System;

[Serializable]
public enum DissolveType
{
    Increase,
    Decrease
}
