using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class IntExtensions
{
    /// <summary>
    /// Add integer if the list does not contain value yet
    /// </summary>
    public static void AddUnique(this List<int> list, int val)
    {
        if (!list.Contains(val))
        {
            list.Add(val);
        }
    }
}
