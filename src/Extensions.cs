/*
 * Copies a list into a new List<T> holding each item's Clone() result, cast back to T.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class Extensions
{
    public static IList<T> Clone<T>(IList<T> listToClone) where T : ICloneable
    {
        return listToClone.Select(item => (T)item.Clone()).ToList();
    }
}
