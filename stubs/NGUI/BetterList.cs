// Stands in for NGUI's BetterList<T>: a growable array whose count is the public size field, with
// the AddRange its callers use (not in NGUI itself).

using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
    /// <summary>
    /// The storage; only the first size items are in the list.
    /// </summary>
    public T[] buffer;

    public int size;

    public T this[int i] => buffer[i];

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
        {
            System.Array.Resize(ref buffer, System.Math.Max(32, size * 2));
        }

        buffer[size++] = item;
    }

    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            Add(item);
        }
    }

    /// <summary>
    /// Empties the list and keeps the storage.
    /// </summary>
    public void Clear()
    {
        if (buffer != null)
        {
            System.Array.Clear(buffer, 0, size);
        }

        size = 0;
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (var i = 0; i < size; i++)
        {
            yield return buffer[i];
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
