using System.Collections.Generic;

/// <summary>
/// Reuses freed objects. An object is Reset when handed out again, so a freed one keeps its data
/// until reused.
/// </summary>
public class MemoryPool<T> where T : class, IPoolable, new()
{
    private readonly Stack<T> free;

    public MemoryPool(int capacity)
    {
        free = new Stack<T>(capacity);
    }

    public T Get()
    {
        if (free.Count == 0)
            return new T();
        T item = free.Pop();
        item.Reset();
        return item;
    }

    public void Free(T item)
    {
        if (item != null)
            free.Push(item);
    }
}
