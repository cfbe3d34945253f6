/*
 * A collection contract like ICollection<T> without Remove: items can be added, counted, searched,
 * copied and cleared.
 */
using System.Collections.Generic;

namespace BosMon.Collections
{
    public interface ICollectionNoRemove<T> : IEnumerable<T>
    {
        int Count { get; }

        bool IsReadOnly { get; }

        void Add(T item);

        void Clear();

        bool Contains(T item);

        void CopyTo(T[] array, int arrayIndex);
    }
}
