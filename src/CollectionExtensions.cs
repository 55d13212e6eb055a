/*
 * Extension methods on the collections the game uses.
 */
using System.Collections.Generic;

public static class CollectionExtensions
{
    /// <summary>
    /// Adds the item unless the list holds it already; returns whether it was added.
    /// </summary>
    public static bool AddUnique<T>(this List<T> list, T item)
    {
        if (list.Contains(item))
        {
            return false;
        }

        list.Add(item);
        return true;
    }

    /// <summary>
    /// Adds the key, or overwrites its value when it is there already.
    /// </summary>
    public static void AddOrSet<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        dictionary[key] = value;
    }
}
