/*
 * Keeps the last capacity items added, overwriting the oldest once full, and enumerates them from
 * oldest to newest. Add and Clear lock the list. writeIndex marks the next slot to write, and once
 * the list is full that slot also holds the oldest item. GetEnumerator passes GetLoop to
 * SafeEnumerator. GetLoop picks plain list order while the list is filling and a wrapping
 * SnapshotEnumerator starting at writeIndex once it is full.
 */
using System.Collections.Generic;

using BosMon.Collections;
using BosMon.Exceptions;

internal sealed class RingBuffer<T> : IEnumerable<T>
{
    private readonly int maxSize;
    private int writeIndex = 0;
    private readonly List<T> buffer;

    public RingBuffer(int capacity)
    {
        if (capacity < 1)
        {
            throw new BosMonArgumentException($"Invalid ring buffer size: {capacity}");
        }

        buffer = new List<T>(capacity);
        maxSize = capacity;
    }

    public void Add(T item)
    {
        lock (buffer)
        {
            // With capacity 3 and items a, b, c, adding d overwrites slot 0 and moves writeIndex
            // to 1, so enumeration yields b, c, d.
            if (buffer.Count == maxSize)
            {
                buffer[writeIndex++] = item;
            }
            else
            {
                buffer.Add(item);
                writeIndex++;
            }

            if (writeIndex >= maxSize)
            {
                writeIndex = 0;
            }
        }
    }

    public int GetCount()
    {
        return buffer.Count;
    }

    public void Clear()
    {
        lock(buffer)
        {
            buffer.Clear();
            writeIndex = 0;
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        return new SafeEnumerator<T>(buffer, GetLoop);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    private IEnumerator<T> GetLoop()
    {
        if (maxSize == buffer.Count)
        {
            return new SnapshotEnumerator(buffer, writeIndex);
        }

        return buffer.GetEnumerator();
    }

    private sealed class SnapshotEnumerator : IEnumerator<T>
    {
        private readonly int startIndex;
        private int currentIndex;
        private int visited;
        private IReadOnlyList<T> source;

        public SnapshotEnumerator(IReadOnlyList<T> source, int startIndex)
        {
            this.source = source;
            this.startIndex = startIndex;
            Reset();
        }

        public T Current => source[currentIndex];

        object System.Collections.IEnumerator.Current => Current;

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            // Ends after Count items. visited is also incremented on the call that returns false.
            if (visited++ == source.Count)
            {
                return false;
            }

            currentIndex++;
            if (currentIndex == source.Count)
            {
                currentIndex = 0;
            }

            return true;
        }

        public void Reset()
        {
            // Starts one slot before startIndex so that the first MoveNext lands on it.
            currentIndex = startIndex - 1;
            visited = 0;
        }
    }
}
