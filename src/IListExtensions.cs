/*
 * In-place list helpers: a Fisher–Yates shuffle driven by Unity's Random.Range, and removal of the
 * first element, which gives default(T) on an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class IListExtensions
{
    /// <summary>
    /// Shuffles the element order of the specified list.
    /// </summary>
    public static void Shuffle<T>(this IList<T> ts)
    {
        var count = ts.Count;
        var last = count - 1;
        for (var i = 0; i < last; ++i)
        {
            // Integer Random.Range excludes its max, so r falls in i..count-1.
            var r = Random.Range(i, count);
            var tmp = ts[i];
            ts[i] = ts[r];
            ts[r] = tmp;
        }
    }

    public static T PopFirstItem<T>(this IList<T> ts)
    {
        if(ts.Count > 0)
        {
            T f = ts[0];
            ts.RemoveAt(0);
            return f;
        }

        return default(T);
    }
}
