/*
 * Lazily yields each value of enum T, cast back to T, in Enum.GetValues order.
 */
using System;
using System.Collections.Generic;
public static class EnumHelper
{
    public static IEnumerable<T> GetNames<T>() where T : struct, IConvertible
    {
        foreach (var item in Enum.GetValues(typeof(T)))
        {
            yield return (T)item;
        }
    }   
}
