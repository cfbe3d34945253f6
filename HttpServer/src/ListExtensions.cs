/*
 * Returns a list's first element, or default(T) when empty; a null list throws.
 */
using System;
using System.Collections.Generic;

internal static class ListExtensions
{
    internal static T FirstOrDefault<T>(List<T> list)
    {
        if (list == null)
            throw new ArgumentNullException();
        if (list.Count > 0)
            return list[0];

        return default(T);
    }

}
