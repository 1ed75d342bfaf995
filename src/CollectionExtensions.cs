/*
 * Picks a random element of an array or list, or the last element of a list; empty input gives
 * default(T).
 */
using System.Collections.Generic;
using UnityEngine;

public static class CollectionExtensions
{
    public static T RandomItem<T>(this T[] array)
    {
        if (array == null || array.Length == 0) return default;
        // The integer Random.Range excludes its upper bound, so a length of 3 yields index 0, 1 or
        // 2.
        return array[Random.Range(0, array.Length)];
    }

    public static T RandomItem<T>(this List<T> list)
    {
        if (list == null || list.Count == 0) return default;
        return list[Random.Range(0, list.Count)];
    }

    public static T LastItem<T>(this List<T> list)
    {
        return list.Count > 0 ? list[list.Count - 1] : default;
    }
}
