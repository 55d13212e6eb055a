using System.Collections.Generic;

/// <summary>
/// A collection of elements that acts as one element of the same kind.
/// </summary>
public interface IComposite<T>
{
    IEnumerable<T> Elements { get; }

    int Count { get; }

    /// <summary>
    /// Returns whether the element was added.
    /// </summary>
    bool Add(T element);

    /// <summary>
    /// Returns whether the element was there.
    /// </summary>
    bool Remove(T element);

    void Clear();
}
