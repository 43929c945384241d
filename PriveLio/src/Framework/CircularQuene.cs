using System;

/// <summary>
/// Fixed-size history: Add keeps the newest items, dropping the oldest when full; Pop returns the newest.
/// </summary>
public class CircularQuene<T>
{
    readonly T[] items;
    int next;

    public int Count { get; private set; }

    public CircularQuene(int capacity)
    {
        items = new T[capacity];
    }

    public void Add(T item)
    {
        items[next] = item;
        next = (next + 1) % items.Length;
        if (Count < items.Length) Count++;
    }

    public T Pop()
    {
        if (Count == 0) throw new InvalidOperationException("CircularQuene is empty.");
        next = (next + items.Length - 1) % items.Length;
        Count--;
        T item = items[next];
        items[next] = default(T);
        return item;
    }

    public void Clear()
    {
        Array.Clear(items, 0, items.Length);
        next = 0;
        Count = 0;
    }
}
